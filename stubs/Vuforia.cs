// Stand-in for the Vuforia camera SDK (a device, not rebuilt here): the camera device the AR screen
// starts, stops and focuses, and the types the SDK interfaces in src/ name.
public class CameraDevice
{
    public enum FocusMode
    {
        FOCUS_MODE_NORMAL
    }

    private static CameraDevice instance = new CameraDevice();

    public static CameraDevice Instance { get { return instance; } }

    public bool Start()
    {
        return true;
    }

    public bool Stop()
    {
        return true;
    }

    public bool SetFocusMode(FocusMode mode)
    {
        return true;
    }
}

public class TargetFinder
{
    public enum InitState
    {
        INIT_DEFAULT
    }

    public enum UpdateState
    {
        UPDATE_OK
    }

    public struct TargetSearchResult
    {
    }
}

public interface IEditorTrackableBehaviour
{
}

public class Marker
{
}

public class MultiTarget
{
}
