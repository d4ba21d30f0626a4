/*
 * A ComboBox that can be switched into a read-only mode. In that mode the list cannot be opened or
 * typed into, and the arrow and Delete keys cannot change it, while separate colors show the
 * state. The ReadOnly setter saves the current colors and applies the read-only look and style.
 * Turning it off restores those colors and the style the caller chose. The hidden DropDownStyle
 * property stores that chosen style so it can be reapplied then. The key overrides check ReadOnly
 * on every keystroke.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Windows.Forms;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    ///	<summary>
    /// ComboBox reimplementation which adds the following functionality:
    /// 
    ///			Ability to make the combobox  read only
    ///			Ability to change the back color when read only
    ///			Ability to change the fore color when read only
    ///			Ability to change the dropdown style 
    ///	</summary>
    /// 
    [DefaultProperty("Value"),
    DefaultEvent("ValueChanged")] 
    public class ExtendedComboBox : ComboBox
    {
        /// <summary>
        /// Changed only through the setter's change check, so setting the same value twice does
        /// nothing and the saved colors are never overwritten by the read-only ones.
        /// </summary>
        bool readOnly = false;
        /// <summary>
        /// Colors in effect just before the control went read-only; they only hold meaningful
        /// values after ReadOnly has been true once.
        /// </summary>
        Color tBackColor;
        Color tForeColor;
        int tHeight;
        ContextMenu cmnuEmpty;   

        /// <summary>
        /// The style the caller asked for, kept apart from the base style because the base is
        /// forced to Simple while read-only.
        /// </summary>
        ComboBoxStyle dropDownStyle = ComboBoxStyle.DropDown;
        Color    readOnlyBackColor  = SystemColors.Control;
        Color    readOnlyForeColor  = SystemColors.WindowText;


        public ExtendedComboBox()
        {
            cmnuEmpty = new ContextMenu();
        }

    #region Properties

        /// <summary>
        /// Indicates whether this control is read only or not.
        /// </summary>
        [
        Category("Behavior"),
        DefaultValue(false),
        Description("Read only")
        ]
        public bool ReadOnly
        {
            get 
            {
                return readOnly;
            }
            set
            {
                if (readOnly != value)
                {
                    readOnly = value;

                    if (value) 
                    {
                        tHeight = Height;
                        // An empty menu replaces the default right-click menu, so no edit commands
                        // appear.
                        ContextMenu = cmnuEmpty;
                        // Simple style has no drop-down button, and the height of 21 on the next
                        // line leaves only the edit area visible, cutting off the list that Simple
                        // style always shows.
                        base.DropDownStyle = ComboBoxStyle.Simple;    // to restrain user from droping down on its own accord
                        Height = 21;
                        // The colors must be saved before they are replaced on the next lines, or
                        // turning ReadOnly off would restore the read-only colors.
                        tBackColor = BackColor;
                        tForeColor = ForeColor;
                        BackColor  = ReadOnlyBackColor;
                        ForeColor  = ReadOnlyForeColor;

                    }
                    else 
                    {
                        ContextMenu = null;
                        // Reapplies the stored style, including any change made through
                        // DropDownStyle while the control was read-only.
                        base.DropDownStyle = dropDownStyle;
                        Height = tHeight;
                        BackColor = tBackColor;
                        ForeColor = tForeColor;
                    }
                }
            }
        }

        /// <summary>
        /// The back color to use when this control is read only.
        /// </summary>
        [
        Category("Appearance"),
        Description("Back color when read only")
        ]
        public Color ReadOnlyBackColor
        {
            get { return readOnlyBackColor;}
            set { readOnlyBackColor = value;}
        }
        
        /// <summary>
        /// The fore color to use when this control is read only.
        /// </summary>
        [
        Category("Appearance"),
        Description("Fore color when read only")
        ]
        public Color ReadOnlyForeColor
        {
            get { return readOnlyForeColor;}
            set { readOnlyForeColor = value;}
        }
    
        /// <summary>
        /// This hides the base property rather than overriding it, so code that holds the control
        /// as a plain ComboBox sets the base style directly and bypasses this storage.
        /// </summary>
        new public ComboBoxStyle DropDownStyle
        {
            get {return dropDownStyle;}
            set 
            {
                if (dropDownStyle != value)
                {
                    dropDownStyle = value;
                    // While read-only the new style is only stored, and the base stays Simple
                    // until ReadOnly is turned off.
                    if (!ReadOnly) 
                    {
                        base.DropDownStyle = value;
                    }
                }
            }
        }

        /// <summary>
        /// Fires when a key is pressed ie. the key is down.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (ReadOnly) 
            {
                // Up, Down, Page Up and Page Down would change the selected item and Delete would
                // remove text; all other keys, such as Tab, still reach the base handler.
                if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down  ||  e.KeyCode == Keys.Delete
                    || e.KeyCode == Keys.PageUp || e.KeyCode == Keys.PageDown)
                {
                    e.Handled = true;
                    return;
                }
            }


            base.OnKeyDown(e);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            Items.AddRange(new object[] {"Red"});
        }
        #endregion

        /// <summary>
        /// Fires when a key is pressed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Blocks every typed character, so the text cannot be edited even though Simple style
            // shows an editable box.
            if (ReadOnly)
            {
                e.Handled = true;
                return;
            }

            base.OnKeyPress (e);
        }
        #endregion
    }
}
