/*
 * xUnit tests that run the import against a private copy of the sample customers.xls in a fresh
 * temp folder, with TemplatePath pointed at that copy. Each test writes small PrintCredit XML
 * files and calls Program.Excute or starts the main window, while a timer closes any window the
 * import raises. The saved 住宅ローン sheet is then read back with NPOI. Parallel runs are off because
 * every test changes the shared static Settings.Default.
 */
using System ;
using System.IO ;
using System.Linq ;
using System.Windows.Forms ;
using NPOI.HSSF.UserModel ;
using NPOI.SS.UserModel ;
using SupportToolForm.Properties ;
using Xunit ;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace SupportToolForm.Tests {
	public class ImportTests : IDisposable {

		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own random folder, and
		/// Dispose deletes it recursively.
		/// </summary>
		private readonly string _dir = Path.Combine( Path.GetTempPath(), Path.GetRandomFileName() ) ;
		private readonly string _book ;

		public ImportTests() {
			Directory.CreateDirectory( _dir ) ;
			_book = Path.Combine( _dir, "customers.xls" ) ;
			File.Copy( Sample( "customers.xls" ), _book ) ;
			Settings.Default.TemplatePath = _book ;
		}

		public void Dispose() {
			Directory.Delete( _dir, true ) ;
		}

		private static string Sample( string name ) {
			return Path.Combine( AppDomain.CurrentDomain.BaseDirectory, name ) ;
		}

		// Runs the action while a timer closes every window it opens, message boxes included.
		private static void CloseForms( Action action ) {
			// The WinForms timer ticks only while a message loop is pumping, such as a modal
			// message box or Application.Run. ToArray copies the list first because closing a form
			// changes Application.OpenForms.
			using ( Timer timer = new Timer { Interval = 300 } ) {
				timer.Tick += ( s, e ) => {
					foreach ( Form form in Application.OpenForms.Cast<Form>().ToArray() ) {
						form.Close() ;
					}
				} ;
				timer.Start() ;
				action() ;
			}
		}

		private static bool Excute( string fileName ) {
			bool result = false ;
			CloseForms( () => result = Program.Excute( fileName ) ) ;
			return result ;
		}

		private string PrintCredit( string fileID, string tags, string loanType = "住宅ローン" ) {
			string path = Path.Combine( _dir, fileID + ".printcredit" ) ;
			File.WriteAllText( path, "<PrintCredit><LoanType>" + loanType + "</LoanType><FileID>" + fileID + "</FileID>" + tags + "</PrintCredit>" ) ;
			return path ;
		}

		// The rows under the header of the loan type's sheet, as NPOI reads them from the saved file.
		private string[][] Rows() {
			using ( FileStream stream = File.OpenRead( _book ) ) {
				ISheet sheet = new HSSFWorkbook( stream ).GetSheet( "住宅ローン" ) ;
				// Rows 1 through LastRowNum skip header row 0; four columns are read from each
				// row, and a missing cell becomes null.
				return Enumerable.Range( 1, sheet.LastRowNum )
					.Select( r => Enumerable.Range( 0, 4 ).Select( c => sheet.GetRow( r ).GetCell( c )?.ToString() ).ToArray() )
					.ToArray() ;
			}
		}

		[Fact]
		public void ImportAppendsRowsWithRunningNumbers() {
			// Expected numbers start from the current Identity setting, which earlier imports may
			// already have raised, so the test does not assume 1.
			int id = Settings.Default.Identity ;
			Assert.True( Excute( PrintCredit( "H-0001", "<LastName>山田</LastName><FirstName>太郎</FirstName><Amount>30000000</Amount>" ) ) ) ;
			Assert.True( Excute( PrintCredit( "H-0002", "<FirstName>花子</FirstName><Amount>1000</Amount>" ) ) ) ;
			string[][] rows = Rows() ;
			Assert.Equal( 2, rows.Length ) ;
			// Last and first names are joined by one space; the second file has no LastName, so
			// its name cell is just 花子.
			Assert.Equal( new[] { id.ToString(), "H-0001", "山田 太郎", "30000000" }, rows[0] ) ;
			Assert.Equal( new[] { ( id + 1 ).ToString(), "H-0002", "花子", "1000" }, rows[1] ) ;
			// カードローン, the last block on 定義
			Assert.True( Excute( PrintCredit( "C-0001", "<Limit>500000</Limit>", "カードローン" ) ) ) ;
		}

		[Fact]
		public void RefusedImportsLeaveTheWorkbookAsItWas() {
			// A FileID with leading zeros is stored as it is, so its second import is refused.
			string file = PrintCredit( "0001", "" ) ;
			// The first import must succeed so that the byte snapshot below already contains its
			// row.
			Assert.True( Excute( file ) ) ;
			byte[] before = File.ReadAllBytes( _book ) ;
			string empty = Path.Combine( _dir, "empty.printcredit" ) ;
			File.WriteAllText( empty, "" ) ;

			// Each of these calls must fail: a repeated FileID, an empty path, a missing file, an
			// empty file, and finally an empty TemplatePath. The byte comparison then shows that
			// none of them wrote to the workbook.
			Assert.False( Excute( file ) ) ;
			Assert.False( Excute( "" ) ) ;
			Assert.False( Excute( Path.Combine( _dir, "missing.printcredit" ) ) ) ;
			Assert.False( Excute( empty ) ) ;
			Settings.Default.TemplatePath = "" ;
			Assert.False( Excute( PrintCredit( "H-0002", "" ) ) ) ;
			Assert.Equal( before, File.ReadAllBytes( _book ) ) ;

			// A 定義 block that names one header twice
			Settings.Default.TemplatePath = _book ;
			HSSFWorkbook book ;
			using ( FileStream stream = File.OpenRead( _book ) ) {
				book = new HSSFWorkbook( stream ) ;
			}
			// Writes 氏名 into cell B5 of 定義. After that, the import must fail and the sheet keeps
			// only its first row.
			book.GetSheet( "定義" ).GetRow( 4 ).GetCell( 1 ).SetCellValue( "氏名" ) ;
			using ( FileStream stream = File.Create( _book ) ) {
				book.Write( stream ) ;
			}
			Assert.False( Excute( PrintCredit( "H-0003", "" ) ) ) ;
			Assert.Single( Rows() ) ;
		}

		[Fact]
		public void MainWindowImportsTheFileItWasStartedWith() {
			// Application.Run returns only after the timer closes the window. Single shows that
			// the startup file was imported exactly once.
			CloseForms( () => Application.Run( new MDIParent( Sample( "sample.printcredit" ) ) ) ) ;
			Assert.Equal( new[] { "H-0001", "山田 太郎" }, Rows().Single().Skip( 1 ).Take( 2 ) ) ;
		}
	}
}
