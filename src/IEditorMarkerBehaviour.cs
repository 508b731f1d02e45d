using UnityEngine;

/// <summary>
/// Interface extending base interface for all black and white trackable behaviours.
/// </summary>
public interface IEditorMarkerBehaviour : IEditorTrackableBehaviour
{
	/// <summary>
	/// Is the marker ID (value between 0 and 511 corresponding to the visual code on the marker)
	/// </summary>
	int MarkerID { get; }
	
	/// <summary>
	/// Sets the marker ID.
	/// </summary>
	/// <param name="markerID">Is the new marker ID value.</param>
	/// <returns><c>true</c> if marker ID was set successfully, <c>false</c> otherwise.</returns>
	bool SetMarkerID(int markerID);
	
	/// <summary>
	/// Applies Vuforia's marker initialization.
	/// </summary>
	void InitializeMarker(Marker marker);
}
