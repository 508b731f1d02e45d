using UnityEngine;

/// <summary>
/// Interface extending base interface for trackable behaviours that might need to track data from a data set
/// and implement functionality to set its own data set and indicate the data set path.
/// </summary>
public interface IEditorDataSetTrackableBehaviour : IEditorTrackableBehaviour
{
	/// <summary>
	/// Is the data set attached to the trackable behaviour.
	/// </summary>
	string DataSetName { get; }
	
	/// <summary>
	/// Is the path to the data set which is attached to the trackable behaviour.
	/// </summary>
	string DataSetPath { get; }
	
	/// <summary>
	/// Sets the new data set to be attached to the trackable behaviour.
	/// </summary>
	/// <param name="dataSetPath">Is the path of the new data set.</param>
	/// <returns><c>true</c> if the data set was set successfully.</returns>
	bool SetDataSetPath(string dataSetPath);
}
