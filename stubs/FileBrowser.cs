// Working replacement for the community IMGUI file browser that client.cs opens: lists "..", the
// sub-folders and the files matching the pattern as buttons; a folder opens, a file is selected,
// "Select" calls back with its full path and "Cancel" with null.
using System.IO;
using UnityEngine;

public class FileBrowser
{
    public delegate void FinishedCallback(string path);

    private Rect screenRect;
    private string title;
    private FinishedCallback callback;
    private string directory;
    private string selected;

    public string SelectionPattern = "*";

    public FileBrowser(Rect screenRect, string name, FinishedCallback callback)
    {
        this.screenRect = screenRect;
        title = name;
        this.callback = callback;
        directory = Directory.GetCurrentDirectory();
    }

    public string CurrentDirectory
    {
        get { return directory; }
        set
        {
            directory = Path.GetFullPath(value);
            selected = null;
        }
    }

    public void OnGUI()
    {
        float rowH = screenRect.height / 16f;
        float x = screenRect.x;
        float w = screenRect.width;
        GUI.Box(screenRect, title);
        GUI.Label(new Rect(x, screenRect.y + rowH, w, rowH), directory);
        float y = screenRect.y + rowH * 2f;
        if (Directory.GetParent(directory) != null && GUI.Button(new Rect(x, y, w, rowH), ".."))
        {
            CurrentDirectory = Directory.GetParent(directory).FullName;
            return;
        }
        foreach (string dir in Directory.GetDirectories(directory))
        {
            y += rowH;
            if (GUI.Button(new Rect(x, y, w, rowH), Path.GetFileName(dir) + "/"))
            {
                CurrentDirectory = dir;
                return;
            }
        }
        foreach (string file in Directory.GetFiles(directory, SelectionPattern))
        {
            y += rowH;
            if (GUI.Button(new Rect(x, y, w, rowH), Path.GetFileName(file)))
                selected = file;
        }
        float bottom = screenRect.y + screenRect.height - rowH;
        GUI.Label(new Rect(x, bottom, w * 0.6f, rowH), selected == null ? string.Empty : Path.GetFileName(selected));
        if (GUI.Button(new Rect(x + w * 0.8f, bottom, w * 0.2f, rowH), "Cancel"))
        {
            callback(null);
            return;
        }
        bool wasEnabled = GUI.enabled;
        GUI.enabled = wasEnabled && selected != null;
        if (GUI.Button(new Rect(x + w * 0.6f, bottom, w * 0.2f, rowH), "Select"))
            callback(selected);
        GUI.enabled = wasEnabled;
    }
}
