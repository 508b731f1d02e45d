/// <summary>
/// Two values telling whether a file or a directory is meant.
/// </summary>
public enum FileBrowserType
{
	File,
	Directory
}
