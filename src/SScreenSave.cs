/*
 * Save and load dialog. Open sets the mode and button labels, clears the selection and activates;
 * OnActivate rebuilds the file list, closes crafting and opens the inventory. OnRefresh lists the
 * .save files and builds one button per file, plus a trailing New Save button in save mode, so
 * button index i matches m_files[i]. Delete, overwrite and new-save actions go through the popup,
 * whose callbacks act on the current selection, reset it and rebuild the list.
 */
using System.IO;

using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////////

public class SScreenSave : SSingletonScreen<SScreenSave>
{
    public void Open(bool isSaveMode)
    {
        m_isSaveMode = isSaveMode;

        m_btPanel.m_title = SLoc.GetText(isSaveMode ? "SAVE_TITLE_SAVE" : "SAVE_TITLE_LOAD");
        m_btSave.SetText(SLoc.GetText(isSaveMode ? "SAVE_SAVE" : "SAVE_LOAD"), true);
        m_btQuickSave.SetText(SLoc.GetText(isSaveMode ? "SAVE_QSAVE" : "SAVE_QLOAD"), true);

        m_selection = -1;
        Activate();
    }

    /////////////////////////////////////////////////////////////////////////////////////

    protected override void OnActivate()
    {
        OnRefresh();

        SScreenCrafting.Close();
        SScreenInventory.Inst.Open(false);
    }

    protected override void OnUpdate()
    {
        // Buttons.

        if (m_btBack.IsClicked() || SInputs.IsEscapePressedInScreen(this))
        {
            Deactivate();
        }

        if (m_btDelete.IsClicked())
        {
            SScreenPopup.Inst.Show(OnDeleteConfirmed, "SAVE_CONFIRM_DELETE", "COMMON_YES", "COMMON_CANCEL");
        }

        if (m_isSaveMode)
        {
            if (m_btQuickSave.IsClicked())
            {
                SGame.Inst.SaveGame(SDataSave.SaveType.QuickSave);
            }

            if (m_btSave.IsClicked() && m_selection >= 0)
            {
                SScreenPopup.Inst.Show(OnSaveConfirmed, "SAVE_CONFIRM_OVERWRITE", "COMMON_YES", "COMMON_CANCEL");
            }

            // In save mode the last button is New Save; it asks for a name in the popup, and
            // OnNewSaveConfirmed uses the typed text.
            if (m_btFiles[m_btFiles.Length - 1].IsClicked())
            {
                SScreenPopup.Inst.Show(OnNewSaveConfirmed, "SAVE_ENTER_NAME", "COMMON_OK", "COMMON_CANCEL", input:true);
            }
        }
        else
        {
            if (m_btQuickSave.IsClicked() || SInputs.qload.IsKeyDown())
            {
                // Quick load passes null instead of a file name; the qload key works only in load
                // mode.
                SGame.Inst.LoadGame(null);
            }

            if (m_btSave.IsClicked() && m_selection >= 0)
            {
                SGame.Inst.LoadGame(Path.GetFileNameWithoutExtension(m_files[m_selection].Name));
            }
        }

        // Selection.

        for (int i=0; i< m_files.Length; i++)
        {
            // Only file buttons are selectable; the New Save button lies past m_files.Length.
            if (m_btFiles[i].IsClicked())
            {
                m_selection = i;
            }
        }

        for (int i = 0; i < m_btFiles.Length; i++)
        {
            m_btFiles[i].m_hasBackground = m_selection == i;
        }

        m_btSave.SetLocked(m_selection < 0);
        m_btDelete.SetLocked(m_selection < 0);
    }

    private void OnDeleteConfirmed()
    {
        SDataSave.Inst.DeleteSave(m_files[m_selection]);
        // Indices shift once the list is rebuilt, so the selection is cleared.
        m_selection = -1;
        OnRefresh();
    }

    private void OnSaveConfirmed()
    {
        SGame.Inst.SaveGame(SDataSave.SaveType.Named, Path.GetFileNameWithoutExtension(m_files[m_selection].Name));
        m_selection = -1;
        OnRefresh();
    }

    private void OnNewSaveConfirmed()
    {
        SGame.Inst.SaveGame(SDataSave.SaveType.Named, SScreenPopup.Inst.GetInput());
        m_selection = -1;
        OnRefresh();
    }

    void OnRefresh()
    {
        m_scrollFiles.GetScrollChild().ClearChildren();
        
        // Files list.
        m_files = SDataSave.Inst.GetFilesByDate("*.save");
        Debug.Log("Open save dialog :  " + m_files.Length + " files found (scrolling=" + m_scrollFiles.IsVisible() + ")\n");

        // Button items.
        m_btFiles = new CGuiButton[m_files.Length + (m_isSaveMode?1:0)];
        // Each row is 80 high, e.g. 3 files in save mode give 4 buttons and a scroll zone 320
        // high.
        m_scrollFiles.m_zoneHeight = m_btFiles.Length * 80;

        // Disable quick load button if not file.
        if (!m_isSaveMode)
        {
            m_btQuickSave.SetLocked(m_files.Length == 0);
        }

        for (int i = 0; i < m_btFiles.Length; i++)
        {
            // Rows are stacked from the last one backward: with 4 buttons, i 0 sits at -240 and
            // the last at 0, the scroll child's upper-left anchor.
            m_btFiles[i] = new CGuiButton(this, m_scrollFiles.GetScrollChild(), EAnchor.UpperLeft, 0, -(m_btFiles.Length - 1 - i) * 80, EAnchor.UpperLeft);
            m_btFiles[i].m_width = 930;
            m_btFiles[i].m_isCentered = false;
            m_btFiles[i].m_hasBackground = false;
            if (i < m_files.Length)
            {
                // The label shows the file's last write time and its name without extension; that
                // same name is later passed to SaveGame or LoadGame.
                m_btFiles[i].SetText(" • " + m_files[i].LastWriteTime + " : " + Path.GetFileNameWithoutExtension(m_files[i].Name), true);
            }
            else
            {
                m_btFiles[i].SetText(" • New Save", true);
            }
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////

    public CGuiBitmap m_bmpBack;
    public CGuiPanel m_btPanel;
    public CGuiButton m_btQuickSave;
    public CGuiButton m_btSave;
    public CGuiButton m_btDelete;
    public CGuiButton m_btBack;
    public CGuiScroll m_scrollFiles;
    CGuiButton[] m_btFiles;
    FileInfo[] m_files;

    bool m_isSaveMode;
    int m_selection = -1;
}
