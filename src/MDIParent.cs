/*
 * Main MDI window for the support tool: once it is shown it imports the PrintCredit file passed at
 * startup, and its menu imports a file picked by the user, stores a chosen customer workbook path
 * in the user setting TemplatePath, or opens the workbook at that path.
 */
using System ;
using System.Windows.Forms ;

namespace SupportToolForm {
	public partial class MDIParent : Form {

		private string _argsPath ;

		public MDIParent( string argsPath ) {
			InitializeComponent();
			_argsPath = argsPath ;
		}

		/// <summary>
		/// 起動時に指定されたPrintCreditファイルを取り込みます。
		/// </summary>
		private void MDIParent_Shown( object sender, EventArgs e ) {
			// Runs in Shown rather than the constructor, so the import starts only after the
			// window is on screen.
			if ( !string.IsNullOrEmpty( _argsPath ) ) {
				Program.Excute( _argsPath ) ;
			}
		}

		private void importToolStripMenuItem_Click( object sender, EventArgs e ) {
			string fileName = Program.GetOpenFilePath() ;
			if ( fileName != "" ) {
				Program.Excute( fileName ) ;
			}
		}

		private void templateToolStripMenuItem_Click( object sender, EventArgs e ) {
			string templatePath = Program.GetOpenTemplatePath() ;
			if ( templatePath != "" ) {
				Properties.Settings.Default.TemplatePath = templatePath ;
				// Save persists the user-scoped setting, so the chosen path is still there after a
				// restart.
				Properties.Settings.Default.Save() ;
			}
		}

		private void openToolStripMenuItem_Click( object sender, EventArgs e ) {
			Program.ExcelOpen( Properties.Settings.Default.TemplatePath ) ;
		}
	}
}
