using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace FileAuthorityDesigner
{
  // Shared look for the windows and dialogs: one UI font and button/grid
  // palette.
  internal static class UIStyle
  {
    #region  Static - font


    private static readonly string[] s_fontNames = new string[]
    {
      "Yu Gothic UI",
      "Meiryo UI"
    };


    private static readonly Dictionary<string, Font> s_fonts = new Dictionary<string, Font>();


    // UI font at the given size and style ("Yu Gothic UI", else
    // "Meiryo UI"); null if neither is available.
    public static Font  GetUIFont(float sizeInPoints)
    {
      return GetUIFont(sizeInPoints, FontStyle.Regular);
    }
    public static Font  GetUIFont(float sizeInPoints, FontStyle style)
    {
      string              strKey;

      // Cache key is size plus style, for example "9;Bold"; each distinct pair creates one Font
      // that stays in the cache.
      strKey = sizeInPoints.ToString() + ";" + style.ToString();

      Font                font;

      if(s_fonts.TryGetValue(strKey, out font) == true)
        return font;

      font = null;
      foreach(string strName in s_fontNames)
      {
        try
        {
          // FontFamily throws ArgumentException for a font that is not installed, so the next name
          // is tried. The family is not disposed: the returned Font keeps using it.
          FontFamily fontFamily = new FontFamily(strName);
          {
            font = new Font(fontFamily, sizeInPoints, style);
            break;
          }
        }
        catch(ArgumentException)
        {
        }
      }
      // A null result is cached too, so a missing font is looked up only once per key.
      s_fonts[strKey] = font;
      return font;
    }
    #endregion


    #region  Static - color palette


    public static readonly Color   GridHeaderBack    = Color.FromArgb(0xF3, 0xF5, 0xF8);
    public static readonly Color   GridHeaderFore    = Color.FromArgb(0x1F, 0x29, 0x37);
    public static readonly Color   GridLine          = Color.FromArgb(0xE1, 0xE4, 0xE8);
    public static readonly Color   GridReadOnlyBack  = Color.FromArgb(0xF6, 0xF6, 0xF6);
    public static readonly Color   GridInheritedBack = Color.FromArgb(0xF6, 0xF6, 0xF6);
    public static readonly Color   GridInheritedFore = Color.FromArgb(0x60, 0x68, 0x73);
    public static readonly Color   GridChangedBack   = Color.FromArgb(0xFF, 0xD6, 0xDC);
    public static readonly Color   GridAddedBack     = Color.FromArgb(0xFF, 0xEC, 0xC8);
    public static readonly Color   GridSelectionBack = Color.FromArgb(0xCC, 0xE4, 0xF7);
    public static readonly Color   GridSelectionFore = Color.Black;

    private static readonly Color  s_primaryBack     = Color.FromArgb(0x00, 0x67, 0xC0);
    private static readonly Color  s_primaryHover    = Color.FromArgb(0x19, 0x75, 0xC5);
    private static readonly Color  s_primaryDown     = Color.FromArgb(0x00, 0x54, 0x99);
    private static readonly Color  s_normalBack      = Color.FromArgb(0xFB, 0xFB, 0xFB);
    private static readonly Color  s_normalHover     = Color.FromArgb(0xE5, 0xF1, 0xFB);
    private static readonly Color  s_normalDown      = Color.FromArgb(0xCC, 0xE4, 0xF7);
    private static readonly Color  s_border          = Color.FromArgb(0xCC, 0xCC, 0xCC);
    private static readonly Color  s_disabledBack    = Color.FromArgb(0xF0, 0xF0, 0xF0);
    private static readonly Color  s_description     = Color.FromArgb(0x46, 0x46, 0x46);
    #endregion


    #region  Method - apply style


    /// <summary>
    /// Tracks buttons that already have the EnabledChanged handler, so styling a button again adds
    /// no second handler. The set holds strong references to every styled button.
    /// </summary>
    private static readonly HashSet<Button>  s_styledButtons = new HashSet<Button>();


    // Apply the UI font and button styling to all controls on the given
    // window. Buttons listed in primaryButtons use the dialog OK style
    // (primary color). Grid views are skipped (their own styling is used).
    public static void  ApplyToForm(Control root, params Button[] primaryButtons)
    {
      ApplyTo(root, new HashSet<Button>(primaryButtons));
    }


    // Style a dialog laid out in fixed pixels: autoscaling is turned off
    // and the client size it has now is restored when its handle is
    // created.
    public static void  ApplyToDialog(Form form, params Button[] primaryButtons)
    {
      // Autoscaling is turned off so the fixed pixel layout is not rescaled by font or DPI.
      form.AutoScaleMode = AutoScaleMode.None;
      ApplyToForm(form, primaryButtons);

      StrongBox<Size>     designer;

      // Boxed so that SetDialogClientSize can change the size the HandleCreated handler restores.
      designer = new StrongBox<Size>(form.ClientSize);
      // Add throws if the same form is styled twice.
      s_dialogSizes.Add(form, designer);
      // Handle creation can change ClientSize; this puts back the size recorded here.
      form.HandleCreated += delegate(object sender, EventArgs e)
      {
        if(form.ClientSize != designer.Value)
          form.ClientSize = designer.Value;
      };
    }


    // Change the client size of a dialog that uses the styling here. Use
    // this instead of assigning Form.ClientSize.
    public static void  SetDialogClientSize(Form form, Size size)
    {
      StrongBox<Size>     designer;

      if(s_dialogSizes.TryGetValue(form, out designer) == true)
        designer.Value = size;
      // Sets the new size both in the stored box and on the form, so a later handle creation does
      // not restore the old size.
      form.ClientSize = size;
    }


    // Client size kept for each dialog styled here. ConditionalWeakTable
    // drops the entry when the dialog is garbage collected.
    private static readonly ConditionalWeakTable<Form, StrongBox<Size>> s_dialogSizes = new ConditionalWeakTable<Form, StrongBox<Size>>();


    // Grow the window by "extra" pixels at the given control: the control
    // gets the extra height and the controls below it move down, unless
    // their anchors have already done so.
    public static void  Grow(Form form, Control control, int extra)
    {
      int                 nBottom;

      nBottom = control.Bottom;

      int                 nControlHeight;

      nControlHeight = control.Height;

      Dictionary<Control, int> originalTops;

      originalTops = new Dictionary<Control, int>();
      // Tops are recorded before the resize, because anchored controls move when ClientSize
      // changes.
      foreach(Control child in form.Controls)
        originalTops[child] = child.Top;

      form.ClientSize = new Size(form.ClientSize.Width, form.ClientSize.Height + extra);
      foreach(Control child in form.Controls)
      {
        if(object.ReferenceEquals(child, control))
          continue;
        // A control already moved by its anchors stays where it is.
        if(originalTops[child] >= nBottom - 2 && child.Top == originalTops[child])
          child.Top = child.Top + extra;
      }
      // If anchoring already stretched the control, it is not grown a second time.
      if(control.Height == nControlHeight)
        control.Height = control.Height + extra;
    }


    private static void  ApplyTo(Control parent, HashSet<Button> primaryButtons)
    {
      foreach(Control control in parent.Controls)
      {
        // Grids and SpreadsheetGear controls are matched by type name and skipped along with their
        // children.
        if(control is DataGridView || control.GetType().FullName.StartsWith("SpreadsheetGear"))
        {
          // Grids keep their own styling; their current font is set as
          // their own.
          control.Font = control.Font;
          continue;
        }
        // Children are styled first; a container keeps its own font size when its font changes
        // later.
        ApplyTo(control, primaryButtons);

        // Keeps each control's size and style and replaces only the family.
        Font font = GetUIFont(control.Font.SizeInPoints, control.Font.Style);
        if(font != null && control.Font.FontFamily.Name != font.FontFamily.Name)
          control.Font = font;

        Button button = control as Button;
        if(button != null)
        {
          // Buttons are styled and not checked further for border changes.
          StyleButton(button, primaryButtons.Contains(button));
          continue;
        }
        if(control is TextBox && ((TextBox)control).BorderStyle == BorderStyle.Fixed3D)
          ((TextBox)control).BorderStyle = BorderStyle.FixedSingle;
        else if(control is NumericUpDown && ((NumericUpDown)control).BorderStyle == BorderStyle.Fixed3D)
          ((NumericUpDown)control).BorderStyle = BorderStyle.FixedSingle;
        else if(control is TreeView && ((TreeView)control).BorderStyle == BorderStyle.Fixed3D)
          ((TreeView)control).BorderStyle = BorderStyle.FixedSingle;
        else if(control is ListView && ((ListView)control).BorderStyle == BorderStyle.Fixed3D)
          ((ListView)control).BorderStyle = BorderStyle.FixedSingle;
      }
    }


    // Flat button in the primary or normal palette. Disabled buttons get
    // the gray palette; the colors follow later changes of Enabled.
    public static void  StyleButton(Button button, bool primary)
    {
      button.FlatStyle = FlatStyle.Flat;
      button.UseVisualStyleBackColor = false;
      button.FlatAppearance.BorderSize = 1;
      ApplyButtonColor(button, primary);

      // Colors are applied on every call, but the handler is attached only once per button; it
      // keeps the primary flag passed on the first call.
      if(s_styledButtons.Add(button) == true)
      {
        EventHandler      styler = delegate(object sender, EventArgs e)
        {
          ApplyButtonColor(button, primary);
        };

        button.EnabledChanged += styler;
      }
    }


    private static void  ApplyButtonColor(Button button, bool primary)
    {
      if(button.Enabled != true)
      {
        // Disabled buttons keep their current ForeColor; only back and border colors are changed.
        button.BackColor = s_disabledBack;
        button.FlatAppearance.BorderColor = s_border;
        return;
      }
      if(primary == true)
      {
        button.BackColor = s_primaryBack;
        button.ForeColor = Color.White;
        button.FlatAppearance.BorderColor = s_primaryBack;
        button.FlatAppearance.MouseOverBackColor = s_primaryHover;
        button.FlatAppearance.MouseDownBackColor = s_primaryDown;
        return;
      }
      button.BackColor = s_normalBack;
      button.ForeColor = SystemColors.ControlText;
      button.FlatAppearance.BorderColor = s_border;
      button.FlatAppearance.MouseOverBackColor = s_normalHover;
      button.FlatAppearance.MouseDownBackColor = s_normalDown;
    }


    // Apply the header, line and selection colors and the UI font to a
    // grid.
    public static void  StyleGrid(DataGridView grid)
    {
      Font uiFont;

      // A null font (neither family installed) leaves the grid fonts as they are.
      uiFont = GetUIFont(9.0F);

      grid.EnableHeadersVisualStyles = false;
      grid.BackgroundColor = SystemColors.Window;
      grid.BorderStyle = BorderStyle.FixedSingle;
      grid.GridColor = GridLine;
      grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
      grid.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;

      grid.ColumnHeadersDefaultCellStyle.BackColor = GridHeaderBack;
      grid.ColumnHeadersDefaultCellStyle.ForeColor = GridHeaderFore;
      grid.ColumnHeadersDefaultCellStyle.SelectionBackColor = GridHeaderBack;
      grid.ColumnHeadersDefaultCellStyle.SelectionForeColor = GridHeaderFore;
      grid.RowHeadersDefaultCellStyle.BackColor = GridHeaderBack;
      grid.RowHeadersDefaultCellStyle.SelectionBackColor = GridSelectionBack;

      grid.DefaultCellStyle.SelectionBackColor = GridSelectionBack;
      grid.DefaultCellStyle.SelectionForeColor = GridSelectionFore;

      if(uiFont != null)
      {
        grid.ColumnHeadersDefaultCellStyle.Font = uiFont;
        grid.DefaultCellStyle.Font = uiFont;
        grid.RowHeadersDefaultCellStyle.Font = uiFont;
      }
      // Rows created after this call are 24 pixels high.
      grid.RowTemplate.Height = 24;
    }
    #endregion


    #region  Static - helpers


    // Blend a color toward white by the given amount (0 to 1).
    public static Color  Soften(Color color, double amount)
    {
      // amount must be between 0 and 1, or FromArgb throws; for example R = 0x00 with amount 0.5
      // gives 127. Alpha is always 255.
      return Color.FromArgb(
        (int)(color.R + (255 - color.R) * amount),
        (int)(color.G + (255 - color.G) * amount),
        (int)(color.B + (255 - color.B) * amount));
    }


    // Add a description label with the given text and bounds to the
    // parent.
    public static Label  AddDescription(Control parent, string text, Rectangle bounds)
    {
      Label               description;

      description = new Label();
      description.Text = text;
      description.Bounds = bounds;
      description.ForeColor = s_description;
      parent.Controls.Add(description);
      return description;
    }


    // Grey hint text shown in an empty text box (Windows only), also while
    // it has the focus when showWhenFocused is set.
    public static void  SetCueBanner(TextBox textBox, string text, bool showWhenFocused)
    {
      if(Environment.OSVersion.Platform != PlatformID.Win32NT)
        return;
      SendMessage(textBox.Handle, EM_SETCUEBANNER, (IntPtr)(showWhenFocused ? 1 : 0), text);
    }


    // Flash the taskbar button of a window that is not in front, so the
    // end of a long job is seen (Windows only).
    public static void  FlashIfInactive(Form form)
    {
      if(Form.ActiveForm == form || Environment.OSVersion.Platform != PlatformID.Win32NT)
        return;

      FLASHWINFO          info;

      info.cbSize = (uint)Marshal.SizeOf(typeof(FLASHWINFO));
      info.hwnd = form.Handle;
      info.dwFlags = FLASHW_ALL | FLASHW_TIMERNOFG;
      info.uCount = 0;
      info.dwTimeout = 0;
      FlashWindowEx(ref info);
    }
    #endregion


    #region  Native


    private const int  EM_SETCUEBANNER = 0x1501;


    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    private static extern IntPtr  SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);


    private const uint  FLASHW_ALL = 3;
    private const uint  FLASHW_TIMERNOFG = 12;


    [StructLayout(LayoutKind.Sequential)]
    private struct FLASHWINFO
    {
      public uint     cbSize;
      public IntPtr   hwnd;
      public uint     dwFlags;
      public uint     uCount;
      public uint     dwTimeout;
    }


    [DllImport("user32.dll")]
    private static extern bool  FlashWindowEx(ref FLASHWINFO info);
    #endregion
  }
}
