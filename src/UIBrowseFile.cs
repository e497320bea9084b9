/*
 * File picker window that lists a directory's folders and files and passes the chosen file's name
 * and bytes to validFileEvent. Awake loads the row prefabs from Resources and fills the drive
 * dropdown, then shows the first drive. Picking a drive, clicking a folder row, Previous or a
 * focus change all call ShowAllDiskContent. That method records the path, announces it through
 * newPathEvent, clears the selection and rebuilds the list. A click on a file row selects it and
 * enables the validate button, and a double click also validates.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIBrowseFile : UIWindow {
    //parametre
    [System.Serializable]
    public class NewPathEvent : UnityEvent<string>
    { }

    [System.Serializable]
    public class ValidFileEvent : UnityEvent<string, byte[], System.Action>
    { }

    public Dropdown allDisk = null;
    public RectTransform scroll = null;

	public Button btnValid = null;

	public NewPathEvent newPathEvent = null;
    public ValidFileEvent validFileEvent = null;
    public UnityEvent FinishUploadEvent = null;

    RectTransform m_folderPrefab = null;
    RectTransform m_filesPrefab = null;
    /// <summary>
    /// At most one file row is selected at a time. The selection is cleared whenever the listing is
    /// rebuilt.
    /// </summary>
    FileElementUI m_selectedFile = null;

    /// <summary>
    /// The directory being shown. It is set first when InitDropBox shows the first drive during
    /// Awake.
    /// </summary>
    string m_path = null;

    void Awake()
    {
        btnValid.interactable = false;

        m_folderPrefab = Resources.Load<RectTransform>("Folder");
        m_filesPrefab = Resources.Load<RectTransform>("Files");

        // Each logical drive root becomes one dropdown option.
        InitDropBox(Directory.GetLogicalDrives());
    }

    void OnApplicationFocus(bool focusStatus)
    {
        // The listing is rebuilt on both focus gain and focus loss, so files changed outside the
        // application show up.
        ShowAllDiskContent(m_path);
    }

    public override void Show()
    {
        if (windowState != WindowState.Open)
        {
            gameObject.SetActive(true);
            base.Show();
        }
    }

    public override void Hide()
    {
        if (windowState != WindowState.Close)
        {
            gameObject.SetActive(false);
            base.Hide();
        }
    }

    public void ValidSelectFile()
    {
        if(validFileEvent != null)
        {
            // Reads the whole file into memory in one call. m_selectedFile is set only by a row
            // click or double click, and those are also what make btnValid interactable.
            validFileEvent.Invoke(m_selectedFile.fileInfo.Name, File.ReadAllBytes(m_selectedFile.fileInfo.FullName), () => 
            {
                if (FinishUploadEvent != null)
                {
                    FinishUploadEvent.Invoke();
                }
            });
        }
    }

	public void OnDropDownValueChanged(int value)
	{
		// The option text is a drive root path taken from GetLogicalDrives.
		ShowAllDiskContent(allDisk.options[value].text);
	}

	public void Previous()
	{
		// Goes up one level. At a drive root Parent is null, so nothing changes.
		DirectoryInfo directoryInfo = new DirectoryInfo(m_path);
		if(directoryInfo.Parent != null)
		{
			ShowAllDiskContent(directoryInfo.Parent.FullName);
		}
	}

	void InitDropBox(string[] allBoxElement)
    {
        allDisk.ClearOptions();
        allDisk.AddOptions(new List<string>(allBoxElement));
        allDisk.value = 0;
        // Shows the first drive directly rather than relying on the dropdown's change event.
        ShowAllDiskContent(allDisk.options[0].text);
	}

	void ShowAllDiskContent(string dir)
	{
		m_path = dir;
		if(newPathEvent != null)
		{
			newPathEvent.Invoke(dir);
		}
		// The old selection belongs to rows that are about to be destroyed, so it is dropped and
		// the button is disabled.
		btnValid.interactable = false;
		if (m_selectedFile != null)
        {
            m_selectedFile.Deselect();
            m_selectedFile = null;
        }
		foreach (Transform t in scroll.transform)
		{
			// Destroy takes effect at the end of the frame, so the old rows stay children of
			// scroll briefly while the new ones are added.
			Destroy(t.gameObject);
		}

		DirectoryInfo di = new DirectoryInfo(dir);

        // A directory that does not exist leaves the list empty.
        if (di.Exists)
        {
            List<DirectoryInfo> listDir = new List<DirectoryInfo>(di.GetDirectories());

            //Pour Chaque element on instancie un GO
            foreach (DirectoryInfo d in listDir)
            {
                if ((d.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden) continue; //Si le fichier est caché, on zap

                RectTransform temp = Instantiate(m_folderPrefab);
                temp.name = m_folderPrefab.name;
                temp.GetComponentInChildren<Text>().text = d.Name;
                temp.SetParent(scroll);
                // SetParent keeps the world scale by adjusting the local scale, so the scale is
                // reset to make rows keep their prefab size.
                temp.localScale = Vector3.one;

                // Copied into a local so that each listener opens its own folder.
                string path = d.FullName;
                temp.GetComponent<Button>().onClick.AddListener(() =>
                {
                    ShowAllDiskContent(path);
                });
            }

            // Hidden files are skipped, the same as hidden folders.
            List<FileInfo> listFile = new List<FileInfo>(di.GetFiles("*"));
            foreach (FileInfo f in listFile)
            {
                if ((f.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden) continue;
                RectTransform temp = Instantiate(m_filesPrefab);
                temp.name = m_filesPrefab.name;
                temp.GetComponentInChildren<Text>().text = f.Name;

                temp.SetParent(scroll);
                temp.localScale = Vector3.one;

                FileElementUI fileElementUI = temp.GetComponent<FileElementUI>();
                fileElementUI.fileInfo = f;

                // event click 
                fileElementUI.onClick += delegate {
                    btnValid.interactable = true;
                    if (m_selectedFile != null)
                    {
                        m_selectedFile.Deselect();
                    }
                    m_selectedFile = fileElementUI;
                    m_selectedFile.Select();
                };

                // event double click
                fileElementUI.onDoubleClick += delegate {
                    btnValid.interactable = true;
                    if (m_selectedFile != null)
                    {
                        m_selectedFile.Deselect();
                    }
                    m_selectedFile = fileElementUI;
                    m_selectedFile.Select();
                    // A double click selects the file and validates it in one step.
                    ValidSelectFile();
                };
            }
        }
    }
}
