// Stand-in for the SpreadsheetGear workbook library, which no registry serves: only the members
// that SupportToolForm calls, handing the .xls work to NPOI's HSSF.
using System;
using System.Globalization;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS;
using NPOI.SS.UserModel;

namespace SpreadsheetGear {

	public interface IWorkbook {
		IWorksheets Worksheets { get; }
		void Save();
	}

	public interface IWorksheets {
		IWorksheet this[string name] { get; }
	}

	public interface IWorksheet {
		IRange Cells { get; }
		void Select();
	}

	public interface IRange {
		IRange this[int row, int column] { get; }
		string Text { get; }
		object Value { set; }
		void Select();
	}

	public static class Factory {
		public static IWorkbook GetWorkbook( string path, CultureInfo culture ) {
			using ( FileStream stream = File.OpenRead( path ) ) {
				// Only .xls files are read, through NPOI's HSSFWorkbook; SpreadsheetGear also
				// opens .xlsx workbooks.
				return new Workbook( path, culture, new HSSFWorkbook( stream ) );
			}
		}
	}

	class Workbook : IWorkbook, IWorksheets {
		private readonly string _path ;
		internal readonly CultureInfo Culture ;
		internal readonly HSSFWorkbook Book ;

		internal Workbook( string path, CultureInfo culture, HSSFWorkbook book ) {
			_path = path ;
			Culture = culture ;
			Book = book ;
		}

		public IWorksheets Worksheets { get { return this ; } }

		public IWorksheet this[string name] {
			get {
				HSSFSheet sheet = (HSSFSheet)Book.GetSheet( name ) ;
				return sheet == null ? null : new Worksheet( this, sheet ) ;
			}
		}

		public void Save() {
			using ( FileStream stream = new FileStream( _path, FileMode.Create ) ) {
				Book.Write( stream ) ;
			}
		}
	}

	class Worksheet : IWorksheet {
		internal readonly Workbook Workbook ;
		internal readonly HSSFSheet Sheet ;

		internal Worksheet( Workbook workbook, HSSFSheet sheet ) {
			Workbook = workbook ;
			Sheet = sheet ;
		}

		public IRange Cells { get { return new Range( this, 0, 0 ) ; } }

		public void Select() {
			int index = Workbook.Book.GetSheetIndex( Sheet ) ;
			Workbook.Book.SetActiveSheet( index ) ;
			Workbook.Book.SetSelectedTab( index ) ;
		}
	}

	class Range : IRange {
		private readonly Worksheet _sheet ;
		private readonly int _row ;
		private readonly int _column ;

		internal Range( Worksheet sheet, int row, int column ) {
			_sheet = sheet ;
			_row = row ;
			_column = column ;
		}

		// Offsets from this range's top-left cell, within the .xls bounds.
		public IRange this[int row, int column] {
			get {
				row += _row ;
				column += _column ;
				if ( row < 0 || row > SpreadsheetVersion.EXCEL97.LastRowIndex || column < 0 || column > SpreadsheetVersion.EXCEL97.LastColumnIndex ) {
					throw new ArgumentOutOfRangeException( string.Format( "[{0},{1}]", row, column ) ) ;
				}
				return new Range( _sheet, row, column ) ;
			}
		}

		public string Text {
			get {
				IRow row = _sheet.Sheet.GetRow( _row ) ;
				ICell cell = row == null ? null : row.GetCell( _column ) ;
				if ( cell == null ) {
					return "" ;
				}
				return new DataFormatter( _sheet.Workbook.Culture ).FormatCellValue( cell, new HSSFFormulaEvaluator( _sheet.Workbook.Book ) ) ;
			}
		}

		// Stores the value as it is: a string stays text.
		public object Value {
			set {
				IRow row = _sheet.Sheet.GetRow( _row ) ?? _sheet.Sheet.CreateRow( _row ) ;
				ICell cell = row.GetCell( _column ) ?? row.CreateCell( _column ) ;
				// Any value that is not a string throws InvalidCastException in this stub, whereas
				// SpreadsheetGear accepts numbers, dates and other objects.
				cell.SetCellValue( (string)value ) ;
			}
		}

		public void Select() {
			_sheet.Sheet.SetActiveCell( _row, _column ) ;
		}
	}
}
