using UnityEngine;

/// <summary>
/// This interface is used to update the target search results and create
/// augmentation of them
/// </summary>
public interface ICloudRecoEventHandler
{
	/// <summary>
	/// Called when target finder is initialized
	/// </summary>
	void OnInitialized();
	
	/// <summary>
	/// Called when there is an error during initialization
	/// </summary>
	void OnInitError(TargetFinder.InitState initError);
	
	/// <summary>
	/// Called when there is an error during an update
	/// </summary>
	void OnUpdateError(TargetFinder.UpdateState updateError);
	
	/// <summary>
	/// Called when the scanning state changes
	/// </summary>
	/// <param name="scanning"> is a boolean indicating
	///	if target finder is in scanning mode or not</param>
	void OnStateChanged(bool scanning);
	
	/// <summary>
	/// Called when a new search result must be augmented
	/// </summary>
	/// <param name="targetSearchResult">new result to be augmented</param>
	void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult);
}
