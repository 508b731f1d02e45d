using UnityEngine;

/// <summary>
/// Interface extending IEditorDataSetTrackableBehaviour containing one function to initialize the
/// multitarget.
/// </summary>
public interface IEditorMultiTargetBehaviour : IEditorDataSetTrackableBehaviour
{
	// Applies Vuforia's multitarget initialization.
	void InitializeMultiTarget(MultiTarget multiTarget);
}
