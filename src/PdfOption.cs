/*
 * Holds PDF output settings by forwarding each value to the Creator passed to the constructor, and
 * keeps no settings of its own. Every setter writes straight into a matching member on that
 * Creator, so the latest assignment wins. Most members are Pdf-prefixed, but ApplyPrintArea and
 * ApplyPrintTitle go to non-prefixed members. Only ReCalcValue can also be read back.
 */
using System.ComponentModel;


namespace JalvoRia.ExcelCreator 
{
    // PDFのプロパティクラス
	public class PdfOption
	{
		/// <summary>
		/// The one link to the Creator that every property reads from or writes to; it is set once
		/// in the constructor.
		/// </summary>
		Creator parentComponent;

		/// <summary>
		/// A null parent is not rejected here, so the first property access would then throw
		/// NullReferenceException.
		/// </summary>
		public PdfOption(Creator parent)
		{
			this.parentComponent = parent;
		}

        public string Title
		{
			set
			{
				parentComponent.PdfTitle = value;
			}
		}

        public string Author
		{
			set
			{
				parentComponent.PdfAuthor = value;
			}
		}

        public string Subject
        {
            set
            {
                parentComponent.PdfSubject = value;
            }
        }

        public string Application
        {
            set
            {
                parentComponent.PdfApplication = value;
            }
        }

        public string Producer
		{
			set
			{
				parentComponent.PdfProducer = value;
			}
		}

        public JalvoRia.ExcelCreator.ImageType ImageType
		{
			set
			{
				parentComponent.PdfImageType = value;
			}
		}

		/// <summary>
		/// The array is handed on as given, so changes made later to the same array are not guarded
		/// against here.
		/// </summary>
		public string[] EmbedFonts
		{
			set
			{
				parentComponent.PdfEmbedFonts = value;
			}
		}

		public int Quality
		{
			set
			{
				parentComponent.PdfQuality = value;
			}
		}

		public int PatternQuality
		{
			set
			{
				parentComponent.PdfPatternQuality = value;
			}
		}

		/// <summary>
		///  ￥記号を変換 
		/// </summary>
        [Browsable(false)]
        public bool IsReplaceYenSign
		{
			set
			{
				parentComponent.PdfIsReplaceYenSign = value;
			}
		}

        public string OwnerPassword
        {
            set
            {
                parentComponent.PdfOwnerPassword = value;
            }
        }

        public string UserPassword
        {
            set
            {
                parentComponent.PdfUserPassword = value;
            }
        }

        public PdfEncryptionType EncryptionType
        {
            set
            {
                parentComponent.PdfEncryptionType = value;
            }
        }

        public PdfPermit Permit
        {
            set
            {
                parentComponent.PdfPermit = value;
            }
        }

        /// <summary>
        /// Passed on unchanged as a jagged array; its row layout is decided by the Creator, not
        /// checked here.
        /// </summary>
        public string[][] EUDCFiles
        {
            set
            {
                parentComponent.PdfEUDCFiles = value;
            }
        }


        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsRegacyFontStyle
        {
            set
            {
                parentComponent.PdfIsRegacyFontStyle = value;
            }
        }

        /// <summary>
        /// Writes to Creator.ApplyPrintArea rather than a Pdf-prefixed member, unlike most other
        /// settings in this class.
        /// </summary>
        public bool ApplyPrintArea
        {
            set
            {
                parentComponent.ApplyPrintArea = value;
            }
        }

        public bool ApplyPrintTitle
        {
            set
            {
                parentComponent.ApplyPrintTitle = value;
            }
        }

        [Browsable(false)]
        public StreamMode StreamMode
        {
            set
            {
                parentComponent.PdfStreamMode = value;
            }
        }

        /// <summary>
        /// The getter reads the Creator's current value, so it also shows changes made directly on
        /// the Creator.
        /// </summary>
        public bool ReCalcValue
        {
            get
            {
                return parentComponent.PdfReCalcValue;
            }
            set
            {
                parentComponent.PdfReCalcValue = value;
            }
        }

	}
}
