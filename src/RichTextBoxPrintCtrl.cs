/*
 * Prints the rich text of a RichTextBox page by page and builds simple RTF tables to splice into
 * it. RichTextBoxPrintCtrl converts the PrintPageEventArgs margin and page bounds from hundredths
 * of an inch to twips. It packs them with a character range into a native FORMATRANGE block and
 * asks the control, through SendMessage, to draw that range onto the printer's device context.
 * Where the control draws nothing (under Mono), Print draws the plain text itself with DrawString.
 * RTFtable keeps a grid of Cell objects sized by its Rows and Columns properties, and both must be
 * nonzero before any cell exists or InsertTable writes anything. Every column takes its width from
 * the one static Column.xWidth, and InsertTable swaps a marker character typed at the selection
 * for the table markup, rebuilding the box's whole Rtf.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Drawing2D;


using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;
namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    //RichTextBox class is inherited so that an extension + printing ability can be added to the class.
    public class RichTextBoxPrintCtrl : RichTextBox
    {
	    //Convert the unit used by the .NET framework (1/100 inch) 
	    //and the unit used by Win32 API calls (twips 1/1440 inch)
        private const double anInch = 14.4;

        /// <summary>
        /// The control reads these two ints from native memory in this order, so the field order
        /// must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct CHARRANGE 
	    {
            public int cpMin;         //First character of range (0 for start of doc)
            public int cpMax;           //Last character of range (-1 for end of doc)
        }


        /// <summary>
        /// Marshal.StructureToPtr copies this struct to unmanaged memory in declaration order,
        /// which C# uses for structs by default, so the fields must stay in this order to match
        /// what the control reads.
        /// </summary>
        private struct FORMATRANGE 
	    {
            public IntPtr hdc;             //Actual DC to draw on
            public IntPtr hdcTarget;       //Target DC for determining text formatting
            public RECT rc;                //Region of the DC to draw to (in twips)
            public RECT rcPage;            //Region of entire DC (page size) (in twips)
            public CHARRANGE chrg;         //Range of text to draw (see earlier declaration)
        }

        /// <summary>
        /// Edges are in twips; Print fills them by multiplying hundredths of an inch by 14.4.
        /// </summary>
        private struct RECT 
	    {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }


        /// <summary>
        /// Sends a window message synchronously to the control's own handle; the IntPtr return
        /// carries the message's result.
        /// </summary>
        [DllImport("USER32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);
        private const int WM_USER = 0x0400;
        //Communication to the rich text box takes place through SendMessage. 
        //The EM_FORMATRANGE constant will cause the contents of the rich 
        //text box (on the screen) to be copied to a specified device context 
        //for printing. The wParam parameter determines whether the text is 
        //actually rendered (value is nonzero) or simply measured (zero). The 
        //lParam parameter contains the address of a FORMATRANGE structure 
        //that contains information about how the output is to be formatted.

        private const int EM_FORMATRANGE = WM_USER + 57;


        /// <summary>
        /// Renders characters charFrom through charTo into the margin area of the page being
        /// printed and returns what EM_FORMATRANGE reports, the index of the first character that
        /// did not fit, so a PrintPage handler can pass it back as charFrom for the next page while
        /// it is below the text length. Where the control reports no progress (Mono answers
        /// EM_FORMATRANGE with 0 and draws nothing) or the call fails, DrawPlainText draws the
        /// text itself, so the page loop still ends. Errors are logged.
        /// </summary>
        public int Print(int charFrom, int charTo, PrintPageEventArgs e)
        {
            // Stays zero when an exception is thrown before SendMessage, so the plain drawing
            // below takes over.
            IntPtr res = IntPtr.Zero;
            IntPtr hdc = IntPtr.Zero;
            try
            {
                //Calculate the area to render and print
                RECT rectToPrint;
			    // Example: a top margin of 100 hundredths of an inch (one inch) becomes 100 * 14.4
			    // = 1440 twips; the cast to int drops any fraction.
			    rectToPrint.Top = (int) (e.MarginBounds.Top*anInch);
                rectToPrint.Bottom = (int)(e.MarginBounds.Bottom * anInch);
                rectToPrint.Left = (int)(e.MarginBounds.Left * anInch);
                rectToPrint.Right = (int)(e.MarginBounds.Right * anInch);

                //Calculate the size of the page
                RECT rectPage;
                rectPage.Top = (int) (e.PageBounds.Top*anInch);
                rectPage.Bottom = (int)(e.PageBounds.Bottom * anInch);
                rectPage.Left = (int)(e.PageBounds.Left * anInch);
                rectPage.Right = (int)(e.PageBounds.Right * anInch);

                // The HDC stays locked for native drawing until ReleaseHdc below; the Graphics
                // object cannot be used for its own drawing in between.
                hdc = e.Graphics.GetHdc();
  
			    FORMATRANGE fmtRange;
                fmtRange.chrg.cpMax = charTo;				//Indicate character from to character to 
                fmtRange.chrg.cpMin = charFrom;
                fmtRange.hdc = hdc;                    //Use the same DC for measuring and rendering
                fmtRange.hdcTarget = hdc;              //Point at printer hDC
                fmtRange.rc = rectToPrint;             //Indicate the area on page to print
                fmtRange.rcPage = rectPage;            //Indicate size of page

                IntPtr wparam = IntPtr.Zero;
                // 1 makes the control draw the text, not only measure it.
                wparam = new IntPtr(1);

			    //Get the pointer to the FORMATRANGE structure in memory
                IntPtr lparam = IntPtr.Zero;
                // Unmanaged memory is needed because SendMessage takes the structure's address,
                // not the managed struct.
                lparam = Marshal.AllocCoTaskMem(Marshal.SizeOf(fmtRange));
                Marshal.StructureToPtr(fmtRange, lparam, false);

                // Handle is this control's own window, so the text drawn is this box's content.
                res = SendMessage(Handle, EM_FORMATRANGE, wparam, lparam);

			    //Free the block of memory allocated
                Marshal.FreeCoTaskMem(lparam);
            }
            catch(Exception ex)
            {
                string strEx="Exception in Print Method of ExtendedRichTextBox.cs due to: " + ex.Message;
                //Write the error in to the log file, if Exception occurs.
                ErrorLog.WriteLogLine(strEx);
            }
            finally
            {
                //Release the device context handle obtained by a previous call, so the Graphics
                //can draw again
                if (hdc != IntPtr.Zero)
                    e.Graphics.ReleaseHdc(hdc);
            }

            // ToInt32 keeps the character index that the message returned.
            if (res.ToInt32() > charFrom)
                return res.ToInt32();
            return DrawPlainText(charFrom, charTo, e);
        }

        /// <summary>
        /// Mono draws a printer's page in points (1/72 inch), while the bounds in PrintPageEventArgs
        /// are in hundredths of an inch; this scales such a page once so that they match. Pages
        /// without PageSettings (a Bitmap's Graphics in a test) and pages on Windows are left as
        /// they are.
        /// </summary>
        public static void ScaleToHundredths(PrintPageEventArgs e)
        {
            if (Type.GetType("Mono.Runtime") != null && e.PageSettings != null && e.Graphics.Transform.IsIdentity)
                e.Graphics.ScaleTransform(0.72f, 0.72f);
        }

        /// <summary>
        /// Draws the plain text from charFrom with the box's font and colour into the margin area,
        /// only the lines that fit whole, with a tab stop at every half of the margin width. Returns
        /// the index of the first character not drawn, or charTo when nothing is left or not even
        /// one line fits.
        /// </summary>
        private int DrawPlainText(int charFrom, int charTo, PrintPageEventArgs e)
        {
            try
            {
                string text = Text;
                charTo = Math.Min(charTo, text.Length);
                if (charFrom >= charTo)
                    return charTo;
                text = text.Substring(charFrom, charTo - charFrom);
                StringFormat format = new StringFormat(StringFormatFlags.LineLimit);
                format.SetTabStops(0, new float[] { e.MarginBounds.Width / 2f });
                int charsFitted, linesFilled;
                GraphicsState state = e.Graphics.Save();
                ScaleToHundredths(e);
                e.Graphics.MeasureString(text, Font, e.MarginBounds.Size, format, out charsFitted, out linesFilled);
                // The text is cut to the lines that fit; with NoClip Mono draws all of them.
                format.FormatFlags = StringFormatFlags.NoClip;
                if (charsFitted > 0)
                    e.Graphics.DrawString(text.Substring(0, charsFitted), Font, new SolidBrush(ForeColor), e.MarginBounds, format);
                e.Graphics.Restore(state);
                return charsFitted > 0 ? charFrom + charsFitted : charTo;
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLogLine("Exception in DrawPlainText Method of ExtendedRichTextBox.cs due to: " + ex.Message);
                return charTo;
            }
        }
    }


    /// <summary>
    /// Holds a grid of cells and turns it into RTF table markup. Set Rows and Columns, and the
    /// shared Column.xWidth, before filling cells with SetCell, because setting either property
    /// rebuilds every cell empty.
    /// </summary>
    public class RTFtable
	{
		public Column[] mvarclsColumn;
		public Row[] mvarclsRow;
		public Cell[,] mvarclsCell;
		public bool mvarisCentered;

		/// <summary>
		/// Left edge in twips, added to every right cell boundary; it is also written as the row's
		/// left indent when the table is centered.
		/// </summary>
		public long mvarxLeft;
		public int mvarColumns;
		public int mvarRows;


		/// <summary>
		/// Allocates arrays of the requested size but leaves mvarRows and mvarColumns at 0, so
		/// InsertTable does nothing and GetCell returns null entries until Rows and Columns are
		/// set; their setters replace these arrays.
		/// </summary>
		public RTFtable(int row, int col)
		{
			mvarxLeft=36;
			mvarclsColumn = new Column[col];
			mvarclsRow = new Row[row];
			mvarclsCell = new Cell[row,col];

		}

		public void InsertTable(RichTextBox richTextBox1, string addLine,string endText)
		{
			char chReplace = System.Convert.ToChar(13);
			char chNewReplace = System.Convert.ToChar(10);
			string sSource;
			string sMask;
			int iPos;
			int iCount;
			int icol;
			long xWidth;
			string RowText;
			int intPos;
			string tempText;
			string originalRtf = null;
			try
			{
				string MultiLines = System.Convert.ToChar(13).ToString() + System.Convert.ToChar(10);

				// With no rows or columns the box is left unchanged.
				if(mvarRows == 0 || mvarColumns == 0)
					return;

				sSource = "\\par \\trowd";

				// The left indent is only written for centered tables; otherwise the row keeps the
				// default indent.
				if(mvarisCentered)
				{
					sSource = sSource + "\\trqc";
					sSource = sSource + "\\trgaph108\\trleft" + System.Convert.ToString(mvarxLeft);
				}
				//set cell width
				for(icol=0;icol<mvarColumns;icol++)
				{
					// Each \cellx gives a cell's right edge: mvarxLeft plus (icol + 1) shared
					// widths. Example: mvarxLeft 36 and Column.xWidth 1000 with three columns give
					// \cellx1036\cellx2036\cellx3036.
					sSource += "\\cellx";
					xWidth = mvarxLeft;
					for(iCount=0;iCount<(icol+1);iCount++)
					{
						xWidth = xWidth + Column.xWidth;
					}
					sSource = sSource + System.Convert.ToString(xWidth);
				}
				sSource += "\\pard";

				for(iPos=0;iPos<mvarRows;iPos++)
				{
					sMask = "\\intbl";
					for(icol=0;icol<mvarColumns;icol++)
					{
						// Row 0 is the header row and gets bold, font and size changes around its
						// contents; later rows write their contents plain.
						if(iPos == 0)
						{
							// Convert.ToString turns null Contents into an empty string, but a
							// null Cell here throws and is caught below.
							sMask = sMask + " {\\rtfl\\par\\cf0\\b\\f1\\fs18\\trhdr" + System.Convert.ToString(GetCell(iPos,icol).Contents) + "\\par\\b0\\f0\\fs20\\par}" + "\\cell";
						}
						else
						{
							sMask = sMask + " " + System.Convert.ToString(GetCell(iPos,icol).Contents) + "\\cell";
						}
					}
					sSource = sSource + sMask + "\\row\\r\\n";
				}
				
				sSource = sSource + "\\pard" + "\\r\\n" + "\\par" +"\\r\\n";
				// Replaces the current selection with the marker character; its escaped form in
				// the Rtf marks where the table goes.
				originalRtf = richTextBox1.Rtf;
				richTextBox1.SelectedText = System.Convert.ToString(System.Convert.ToChar(128));		
				tempText = richTextBox1.Rtf;

				string getRepl = "'80";
				
				// IndexOf finds the first occurrence, so if the text already held this character
				// earlier, the table would be placed there instead.
				intPos = tempText.IndexOf("\\u128");
				// Writers that escape the character as \'80 instead of \u128 (Mono) mark it that way.
				if(intPos < 0) intPos = tempText.IndexOf("\\'80");
				int txlength = tempText.Length;

                //Writing the content before "\\u128"
				RowText = tempText.Substring(0,intPos);
                //Appending the Table information to the RTF Content that is already extracted.
                RowText = RowText + sSource;
				//Replacing the control code information with the table content.
                tempText = richTextBox1.Rtf.Replace(getRepl, sSource);
              
                //Appending the addLine for the complete page of RTF content
                RowText = addLine + RowText;
                //Appending the endText for the complete page of RTF content
                richTextBox1.Rtf = RowText + endText;
			}
			catch(Exception e)
			{
				if(originalRtf != null)
					richTextBox1.Rtf = originalRtf;
				string ex="Exception in InsertTable Method of ExtendedRichTextBox.cs due to: " + e.Message;						
				//Write the error in to the log file, if Exception occurs.
				ErrorLog.WriteLogLine(ex);
			}
		}

		/// <summary>
		/// Setting Rows drops the old rows, makes value new Row objects and rebuilds every cell
		/// empty through AddCells, so cell contents set earlier are lost.
		/// </summary>
		public int Rows
		{
			get{
					return mvarRows;
			   }
			set{
				    try
				    {
						// Sets mvarRows to 0 first; the next line reassigns it.
						RemoveRows();
						mvarRows = value;
						mvarclsRow = new Row[value];
						for(int i=0;i<value;i++)
						{
							mvarclsRow[i] = new Row();
						}
				    AddCells();
				    }
				    catch(Exception e)
				    {
						string ex="Exception in Set of Rows Property of ExtendedRichTextBox.cs due to: " + e.Message;						
						//Write the error in to the log file, if Exception occurs.
						ErrorLog.WriteLogLine(ex);
				    }
			      }
		}
		
		/// <summary>
		/// Same as Rows: the old columns go, value new Column objects are made and all cells are
		/// rebuilt empty.
		/// </summary>
		public int Columns
		{
				get{
						return mvarColumns;
				   }
				set{
					    try
					    {
						    RemoveColumns();
						    mvarColumns = value;
						    mvarclsColumn = new Column[value];
						    for(int i=0;i<value;i++)
						    {
							    mvarclsColumn[i] = new Column();
						    }
						    AddCells();
					    }
					    catch(Exception e)
					    {
							string ex="Exception in Set Columns Property of ExtendedRichTextBox.cs due to: " + e.Message;						
							//Write the error in to the log file, if Exception occurs.
							ErrorLog.WriteLogLine(ex);
					    }
				   }
		}
		
		/// <summary>
		/// Replaces the grid with a fresh mvarRows by mvarColumns array of empty Cell objects;
		/// while either count is 0 it returns without touching the existing array.
		/// </summary>
		private void AddCells()
		{
			try
			{
				if(mvarRows == 0 || mvarColumns == 0)
					return;

				RemoveCells();
				mvarclsCell = new Cell[mvarRows,mvarColumns];
				for(int iPos=0;iPos<mvarRows;iPos++)
				{
					for(int icol=0;icol<mvarColumns;icol++)
					{
						mvarclsCell[iPos,icol] = new Cell();
					}
				}
			}
			catch(Exception e)
			{
				string ex="Exception in AddCells Method of ExtendedRichTextBox.cs due to: " + e.Message;						
				//Write the error in to the log file, if Exception occurs.
				ErrorLog.WriteLogLine(ex);
			}
		}
		
		/// <summary>
		/// Sets every entry of the current grid to null; the array itself stays until AddCells
		/// replaces it.
		/// </summary>
		private void RemoveCells()
		{
			try
			{
				if(mvarRows == 0 || mvarColumns == 0)
					return;

				for(int iPos=0;iPos<mvarRows;iPos++)
				{
					for(int icol=0;icol<mvarColumns;icol++)
					{
						mvarclsCell[iPos,icol] = new Cell();
						mvarclsCell[iPos,icol] = null;
					}
				}
			}
			catch(Exception e)
			{
				string ex="Exception in RemoveCells Method of ExtendedRichTextBox.cs due to: " + e.Message;						
				//Write the error in to the log file, if Exception occurs.
				ErrorLog.WriteLogLine(ex);
			}
		}
		
		/// <summary>
		/// Nulls each column entry and resets the count to 0; the Columns setter replaces the array
		/// right after.
		/// </summary>
		private void RemoveColumns()
		{
			try
			{
				for(int iCount=0;iCount<mvarColumns;iCount++)
				{
					mvarclsColumn[iCount] = new Column();
					mvarclsColumn[iCount] = null;
				}
				mvarColumns = 0;
			}
			catch(Exception e)
			{
				string ex="Exception in RemoveColumns Method of ExtendedRichTextBox.cs due to: " + e.Message;						
				//Write the error in to the log file, if Exception occurs.
				ErrorLog.WriteLogLine(ex);
			}
		}
		
		private void RemoveRows()
		{
			try
			{
				for(int iCount=0;iCount<mvarRows;iCount++)
				{
					mvarclsRow[iCount] = new Row();
					mvarclsRow[iCount] = null;
				}
				mvarRows = 0;
			}
			catch(Exception e)
			{
				string ex="Exception in RemoveRows Method of ExtendedRichTextBox.cs due to: " + e.Message;						
				//Write the error in to the log file, if Exception occurs.
				ErrorLog.WriteLogLine(ex);
			}
		}
		
		/// <summary>
		/// Has no handler, so an index outside the grid throws to the caller; before Rows and
		/// Columns are set, the entries are null.
		/// </summary>
		public Cell GetCell(int rowIndex, int colIndex)
		{
			return mvarclsCell[rowIndex,colIndex];

		}


		/// <summary>
		/// Stores val as given, null included; an out-of-range index is logged instead of thrown.
		/// </summary>
		public void SetCell(int rowIndex, int colIndex, Cell val)
		{
			try
			{
				mvarclsCell[rowIndex,colIndex] = new Cell();
				mvarclsCell[rowIndex,colIndex] = val;
			}
			catch(Exception e)
			{
				string ex="Exception in SetCell Method of ExtendedRichTextBox.cs due to: " + e.Message;						
				//Write the error in to the log file, if Exception occurs.
				ErrorLog.WriteLogLine(ex);
			}
		}

	}

	/// <summary>
	/// Holds no data; the table only uses how many rows there are.
	/// </summary>
	public class Row
	{
		public Row()
		{

		}
	}

	public class Column
	{
		/// <summary>
		/// Static, so every column of every table shares this one width in twips; InsertTable reads
		/// only this value.
		/// </summary>
		private static long mvarxWidth;
		public static long xWidth
		{
			set
			{
					mvarxWidth = value;
			}
			 get
			{
					return mvarxWidth;
			}
		}
	}

	/// <summary>
	/// Contents may be any object; InsertTable writes it into the RTF through Convert.ToString as
	/// is, with no escaping of RTF control characters.
	/// </summary>
	public class Cell
	{
		private object mvarContents;
		public object Contents
		{
			set
			{
					mvarContents = value;
			}
			get
			{
					return mvarContents;
			}
		}
	}
}
