/*
 * Shows the Win32 Save As dialog through GetSaveFileName and adds an extra label and a four-item
 * drop-down list, so the user picks both a file name and an IldaFormat. ShowSaveDialog fills an
 * OpenFileName record, stores the screen of the active form and installs HookProc, then blocks
 * until the dialog closes. HookProc centres and enlarges the dialog and creates the extra controls
 * on WM_INITDIALOG, copies the list choice into filterKind when the file is accepted, and destroys
 * its controls on WM_DESTROY. Callers set FileName and FilterKind beforehand to preselect values
 * and read them back after an OK result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal class FileSaveDialog
{
    /// <summary>
    /// Signature of the hook procedure the common dialog calls for its messages, with window
    /// handles and message parameters passed as plain ints.
    /// </summary>
    private delegate int DialogHookProc(int hdlg, int msg, int wParam, int lParam);
    #region | Win32 API Declare Function |............................
    [System.Runtime.InteropServices.DllImport("Comdlg32.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    private static extern bool GetSaveFileName(ref FileSaveDialog.OpenFileName lpofn);

    [System.Runtime.InteropServices.DllImport("Comdlg32.dll")]
    private static extern int CommDlgExtendedError();

    [System.Runtime.InteropServices.DllImport("user32.Dll")]
    private static extern bool SetWindowPos(int hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool GetWindowRect(int hWnd, ref FileSaveDialog.WindowRect lpRect);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern int GetParent(int hWnd);

    [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    private static extern bool SetWindowText(int hWnd, string lpString);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);

    [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    private static extern int SendMessage(int hWnd, int Msg, int wParam, string lParam);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool DestroyWindow(int hWnd);

    [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    private static extern int GetDlgItem(int hDlg, int nIDDlgItem);

    [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    private static extern int CreateWindowEx(int dwExStyle, string lpClassName, string lpWindowName, uint dwStyle, int X, int Y, int nWidth, int nHeight, int hWndParent, int hMenu, int hInstance, int lpParam);

    [System.Runtime.InteropServices.DllImport("user32.dll")]
    private static extern bool ScreenToClient(int hWnd, ref FileSaveDialog.ScreenPoint lpPoint);
    #endregion

    /// <summary>
    /// Sequential layout with automatic character set mirrors the OPENFILENAME record
    /// GetSaveFileName reads, so field order must not change; StructSize tells the API which size
    /// of record it received.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    private struct OpenFileName
    {
        public int StructSize;
        public System.IntPtr Owner;
        public int Instance;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]
        public string Filter;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]
        public string CustomFilter;
        public int MaxCustomFilter;
        public int FilterIndex;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]
        public string File;
        public int MaxFile;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]
        public string FileTitle;
        public int MaxFileTitle;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]
        public string InitialDir;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]
        public string Title;
        public int Flags;
        public short FileOffset;
        public short FileExtension;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]
        public string DefExt;
        public int CustData;
        /// <summary>
        /// Delegate marshalled as the function pointer the dialog calls; it only takes effect
        /// because Flags includes OFN_ENABLEHOOK.
        /// </summary>
        public FileSaveDialog.DialogHookProc Hook;
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)]
        public string TemplateName;
        public int Reserved;
        public int ReservedExtra;
        public int FlagsEx;
    }
    private struct WindowRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
    private struct ScreenPoint
    {
        public int X;
        public int Y;
    }
    private struct NotifyHeader
    {
        public int HwndFrom;
        public int IdFrom;
        public int Code;
    }
    /// <summary>
    /// Flag values ORed together into OpenFileName.Flags in ShowSaveDialog.
    /// </summary>
    private const int OFN_ENABLEHOOK = 32;
    private const int OFN_EXPLORER = 524288;
    private const int OFN_FILEMUSTEXIST = 4096;
    private const int OFN_HIDEREADONLY = 4;
    private const int OFN_CREATEPROMPT = 8192;
    private const int OFN_NOTESTFILECREATE = 65536;
    private const int OFN_OVERWRITEPROMPT = 2;
    private const int OFN_PATHMUSTEXIST = 2048;
    private const int SWP_NOSIZE = 1;
    private const int SWP_NOMOVE = 2;
    private const int SWP_NOZORDER = 4;
    private const int WM_INITDIALOG = 272;
    private const int WM_DESTROY = 2;
    private const int WM_SETFONT = 48;
    private const int WM_GETFONT = 49;
    /// <summary>
    /// Combo box styles, ORed into the uint window style when the drop-down list is created.
    /// </summary>
    private const int CBS_DROPDOWNLIST = 3;
    private const int CBS_HASSTRINGS = 512;
    private const int CB_ADDSTRING = 323;
    private const int CB_SETCURSEL = 334;
    private const int CB_GETCURSEL = 327;


    private const uint WS_VISIBLE = 268435456;
    private const uint WS_CHILD = 1073741824;
    private const uint WS_TABSTOP = 65536;

    /// <summary>
    /// Notification code, read from the NotifyHeader of a WM_NOTIFY message, that marks the user
    /// accepting a file name.
    /// </summary>
    private const int CDN_FILEOK = -606;
    private const int WM_NOTIFY = 78;
    /// <summary>
    /// Handles of the two child controls created on WM_INITDIALOG; they stay 0 until then and are
    /// destroyed on WM_DESTROY.
    /// </summary>
    private int labelHandle;
    private int comboHandle;
    /// <summary>
    /// Shared between the FilterKind property and HookProc: it sets the initial list selection and
    /// receives the user's choice.
    /// </summary>
    private IldaFormat filterKind;
    /// <summary>
    /// Set by ShowSaveDialog before the dialog opens, because HookProc reads it on WM_INITDIALOG to
    /// centre the dialog.
    /// </summary>
    private System.Windows.Forms.Screen screen;
    private int HookProc(int hdlg, int msg, int wParam, int lParam)
    {
        if (msg == WM_DESTROY)
        {
            if (comboHandle != 0)
                DestroyWindow(comboHandle);
            if (labelHandle != 0)
                DestroyWindow(labelHandle);
            return 0;
        }

        if (msg == WM_NOTIFY)
        {
            // lParam of WM_NOTIFY points to a notification header; only its Code is used to pick
            // out the file-accepted notification.
            NotifyHeader header = (NotifyHeader)System.Runtime.InteropServices.Marshal.PtrToStructure(new System.IntPtr(lParam), typeof(NotifyHeader));
            if (header.Code != CDN_FILEOK)
                return 0;
            int chosen = SendMessage(comboHandle, CB_GETCURSEL, 0, 0);
            // List indexes 0 and 1 map to the same IldaFormat values, and indexes 2 and 3 skip two
            // values: picking index 3 stores IldaFormat 5.
            if (chosen <= 1)
                filterKind = (IldaFormat)chosen;
            else
                filterKind = (IldaFormat)(chosen + 2);
            return 0;
        }

        if (msg != WM_INITDIALOG)
            return 0;

        // Centres the dialog on the stored screen: with bounds from 0 to 1920 and a dialog 600
        // wide, left is (1920 + 0 - 600) / 2 = 660.
        System.Drawing.Rectangle bounds = screen.Bounds;
        WindowRect dialogRect = default(WindowRect);
        // The hook receives a child dialog of the Explorer-style window, so positioning and
        // control lookup use its parent.
        int dialog = GetParent(hdlg);
        GetWindowRect(dialog, ref dialogRect);
        int left = (bounds.Right + bounds.Left - (dialogRect.Right - dialogRect.Left)) / 2;
        int top = (bounds.Bottom + bounds.Top - (dialogRect.Bottom - dialogRect.Top)) / 2;
        // Height grows by 32 pixels to make room for the controls added below; SWP_NOZORDER keeps
        // the current stacking order.
        SetWindowPos(dialog, 0, left, top, dialogRect.Right - dialogRect.Left, dialogRect.Bottom - dialogRect.Top + 32, SWP_NOZORDER);

        // The new label is placed relative to this existing dialog item, 14 pixels below its
        // bottom-left corner converted to dialog client coordinates.
        int typeLabel = GetDlgItem(dialog, 1089);
        WindowRect itemRect = default(WindowRect);
        GetWindowRect(typeLabel, ref itemRect);
        ScreenPoint bottomLeft = default(ScreenPoint);
        bottomLeft.X = itemRect.Left;
        bottomLeft.Y = itemRect.Bottom;
        ScreenToClient(dialog, ref bottomLeft);
        labelHandle = CreateWindowEx(0, StringTable.dlf(23924), StringTable.dlf(23933), WS_CHILD | WS_VISIBLE | WS_TABSTOP, bottomLeft.X, bottomLeft.Y + 14, 200, 100, dialog, 0, 0, 0);
        SetWindowText(labelHandle, string.Concat(StringTable.dlf(23909), Spaghetti.Properties.Resources.dxp, StringTable.dlf(23890)));
        // Copies the font of the existing item to the new label and list so they match the rest of
        // the dialog.
        int font = SendMessage(typeLabel, WM_GETFONT, 0, 0);
        SendMessage(labelHandle, WM_SETFONT, font, 0);

        int typeCombo = GetDlgItem(dialog, 1136);
        itemRect = default(WindowRect);
        GetWindowRect(typeCombo, ref itemRect);
        bottomLeft = default(ScreenPoint);
        bottomLeft.X = itemRect.Left;
        bottomLeft.Y = itemRect.Bottom;
        ScreenToClient(dialog, ref bottomLeft);
        ScreenPoint topRight = default(ScreenPoint);
        topRight.X = itemRect.Right;
        topRight.Y = itemRect.Top;
        ScreenToClient(dialog, ref topRight);
        // The list takes the left edge and width of the existing typeCombo item and sits 8 pixels
        // below it; the height of 100 covers the opened drop-down.
        comboHandle = CreateWindowEx(0, StringTable.dlf(23915), StringTable.dlf(24210), WS_CHILD | WS_VISIBLE | WS_TABSTOP | CBS_HASSTRINGS | CBS_DROPDOWNLIST, bottomLeft.X, bottomLeft.Y + 8, topRight.X - bottomLeft.X, 100, dialog, 0, 0, 0);
        SendMessage(comboHandle, WM_SETFONT, font, 0);
        // Item order fixes the index mapping to IldaFormat used on CDN_FILEOK and when setting the
        // initial selection.
        SendMessage(comboHandle, CB_ADDSTRING, 0, Spaghetti.Properties.Resources.Text028);
        SendMessage(comboHandle, CB_ADDSTRING, 0, Spaghetti.Properties.Resources.Text027);
        SendMessage(comboHandle, CB_ADDSTRING, 0, Spaghetti.Properties.Resources.Text108);
        SendMessage(comboHandle, CB_ADDSTRING, 0, Spaghetti.Properties.Resources.Text107);
        int selected;
        // Reverse of the mapping used on CDN_FILEOK: IldaFormat 5 selects list index 3, while
        // values 0 and 1 select the same index.
        if ((int)filterKind <= 1)
            selected = (int)filterKind;
        else
            selected = (int)filterKind - 2;
        SendMessage(comboHandle, CB_SETCURSEL, selected, 0);

        return 0;
    }

    public string FileName
    {
        get
        { return fileName; }
        set
        { fileName = value; }
    }

    public IldaFormat FilterKind
    {
        get
        { return filterKind; }
        set
        { filterKind = value; }
    }

    private string fileName = string.Empty;

    /// <summary>
    /// Returns OK and updates fileName when the user accepts a name, Cancel when the dialog is
    /// dismissed, and throws when the dialog reports an error; it expects Form.ActiveForm to be
    /// set.
    /// </summary>
    public System.Windows.Forms.DialogResult ShowSaveDialog()
    {
        FileSaveDialog.OpenFileName ofn = default(FileSaveDialog.OpenFileName);
        ofn.StructSize = System.Runtime.InteropServices.Marshal.SizeOf(ofn);
        ofn.Filter = string.Concat(Spaghetti.Properties.Resources.dxo, StringTable.dlf(24223));
        // Pads the initial name with 512 spaces so the marshalled buffer has room for the path the
        // dialog writes back; MaxFile reports that buffer length.
        ofn.File = string.Concat(fileName, new string(' ', 512));
        ofn.MaxFile = ofn.File.Length;
        ofn.FileTitle = string.Concat(global::System.IO.Path.GetFileName(fileName), new string(' ', 512));
        ofn.MaxFileTitle = ofn.FileTitle.Length;
        ofn.Title = Spaghetti.Properties.Resources.dyq;
        ofn.DefExt = StringTable.dlf(24227);
        ofn.Owner = global::System.Windows.Forms.Form.ActiveForm.Handle;
        // Must be set before GetSaveFileName, because HookProc reads it while the dialog
        // initialises.
        screen = System.Windows.Forms.Screen.FromControl(System.Windows.Forms.Form.ActiveForm);
        ofn.Flags = OFN_EXPLORER | OFN_NOTESTFILECREATE | OFN_PATHMUSTEXIST | OFN_ENABLEHOOK | OFN_HIDEREADONLY | OFN_OVERWRITEPROMPT;
        ofn.Hook = new FileSaveDialog.DialogHookProc(HookProc);
        if (!GetSaveFileName(ref ofn))
        {
            // A false result with extended error 0 means the user cancelled; any other error code
            // raises an exception.
            if (CommDlgExtendedError() != 0)
                throw new global::System.ApplicationException(StringTable.dlf(24231));
            return System.Windows.Forms.DialogResult.Cancel;
        }
        fileName = ofn.File;
        return System.Windows.Forms.DialogResult.OK;
    }
}
