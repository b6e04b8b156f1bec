using System ;
using System.Collections.Generic ;
using System.Linq ;
using System.Windows.Forms ;
using System.IO;
using System.Xml;
using System.Diagnostics;
using System.Globalization;
using SpreadsheetGear;

namespace SupportToolForm {
	static class Program {

		#region パブリック定数

		public const string ERRORDIALOG_TITLE = "サポーターズリスト" ;		

		#endregion

		#region プライベート定数

		private const string PRINTCREDIT_FILEDIALOG_TITLE = "PrintCreditファイルを選択して下さい。" ;
		private const string TEMPLATE_FILEDIALOG_TITLE = "顧客管理ファイルを選択して下さい。" ;
		
		#endregion

		/// <summary>
		/// エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main(string[] args) {
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			string argsPath = "" ;
			// Arguments are joined with a space, which re-joins a path that was split
			// at spaces because it was not quoted.
			foreach (string arg in args) {
				argsPath += ( argsPath.Length == 0 ? "" : " " ) + arg ;
			}
			Application.Run(new MDIParent(argsPath));
		}

		/// <summary>
		/// Editionファイルを実行し、顧客管理ファイルに出力します。
		/// </summary>
		public static bool Excute( string fileName ) {

			try {

				// 引数チェック
				if ( string.IsNullOrEmpty(fileName) ) {
					// ApplicationException and ArgumentNullException carry user-facing messages
					// and are shown without a stack trace; other exceptions also show the trace.
					throw new ApplicationException( "取り込み対象が指定されていません。\n" + fileName ) ;					
				}

				// ファイル存在チェック
				if ( !File.Exists(fileName) ) {
					throw new ApplicationException( "取り込み対象ファイルの取得に失敗しました。\n" + fileName ) ;
				}

				// テンプレートパスの存在チェック
				if ( string.IsNullOrEmpty(Properties.Settings.Default.TemplatePath) ) {
					throw new ApplicationException( "顧客管理ファイルが設定されていません。" ) ;					
				}
				
				XmlDocument xml = new XmlDocument() ;
				
				// XMLファイルの取得
				using ( StreamReader sr = new StreamReader( fileName ) ) {
					string xmlDoc = sr.ReadToEnd() ;
					if ( string.IsNullOrEmpty( xmlDoc ) ) {
						throw new ArgumentNullException( null, "データが存在しません。 \n対象ファイルの取り込みに失敗しました。\n" + fileName ) ;	
					}
					xml.LoadXml( xmlDoc );
				}
				
				string templatePath = Properties.Settings.Default.TemplatePath ;
				
				// ワークブックの取得
				IWorkbook workbook = Factory.GetWorkbook( templatePath,CultureInfo.CurrentCulture ) ;
				
				// ローン種別の取得
				string loanTypeVar = GetElementsByTagName( xml, "LoanType" ) ;
				
				// 定義エンティティの取得
				Dictionary<string, VarEntity> defineDic = GetLoanTypeDefine( loanTypeVar, workbook );
				
				// Edition値格納
				defineDic = GetXmlValue( defineDic, xml );

				// 転記シートの取得
				IWorksheet sheet = workbook.Worksheets[loanTypeVar];
				
				// ローンID重複チェック
				string loanIDVar = GetElementsByTagName( xml, "FileID" ) ;
				string loanIDDefineVar = GetDefineKey( defineDic, "FileID" ) ;
				if ( string.IsNullOrEmpty(loanIDDefineVar) ) {
					throw new ApplicationException( "FileIDの定義名を取得できませんでした。定義シートの確認をして下さい。\n" + templatePath ) ;
				}
				// NotExistsFileID returns true when the ID is absent: this branch is the new-file path.
				if (  NotExistsFileID( loanIDVar, loanIDDefineVar, sheet) ) {
					
					// The row is written before Save, and Save throws IOException while the
					// workbook is open elsewhere; that case is reported by the IOException handler
					// below.
					InsertRow( sheet, defineDic );
					sheet.Select() ;
					workbook.Save() ;
					ExcelOpen( Properties.Settings.Default.TemplatePath ) ;
					
				} else {
					
					throw new ApplicationException( "同じFileIDが既に登録されています。\n" + fileName ) ;
				}
				return true ;
			} catch ( ApplicationException e ) {
				MessageBox.Show( e.Message, ERRORDIALOG_TITLE , MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false ;
			} catch ( ArgumentNullException e ) {
				MessageBox.Show( e.Message, ERRORDIALOG_TITLE , MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false ;
			} catch ( IOException ) {
				MessageBox.Show( string.Format("顧客管理ファイルが既に開かれいます。\n " +
				                               "一旦顧客管理ファイルを終了してから再度実行して下さい。\n\n" +
				                               "　ファイルパス：{0}",Properties.Settings.Default.TemplatePath )
				                , ERRORDIALOG_TITLE , MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false ;
			} catch ( Exception e ) {
				MessageBox.Show( e.Message + "\n" + e.StackTrace ,
				                ERRORDIALOG_TITLE , MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false ;
			}
		}

		/// <summary>
		/// 値要素を挿入します。
		/// </summary>
		/// <param name="sheet">挿入するワークシート</param>
		/// <param name="define">挿入する定義エンティティ</param>
		private static void InsertRow( IWorksheet sheet,Dictionary<string, VarEntity> define ) {
			
			int rowCount = 0 ;
			int cellCount = 0 ;

			// 行挿入対象を検索
			while( sheet.Cells[rowCount, 0].Text.Trim( ' ', '　' ).Length != 0) {
				rowCount ++ ;
			}

			// 定義対象のセル番地を捜してExcelのセルにXML値を格納
			while( sheet.Cells[0, cellCount].Text.Trim( ' ', '　' ).Length != 0 ) {
				try {
					// Values are set as Value, so each is stored as text, leading zeros and a
					// leading "=" included.
					sheet.Cells[rowCount, cellCount].Value = define[sheet.Cells[0, cellCount].Text].XmlVar ;
				}
				catch ( KeyNotFoundException ) { }
				cellCount ++ ;
			}

			// 転記終了後、挿入行を選択
			sheet.Cells[rowCount,0].Select();
		}

		/// <summary>
		/// Edition値をEdition定義エンティティに格納
		/// </summary>
		/// <param name="define"></param>
		/// <param name="xmlDoc"></param>
		/// <returns></returns>
		private static Dictionary<string, VarEntity> GetXmlValue( Dictionary<string, VarEntity> define, XmlDocument xmlDoc ) {

			// Edition値格納と連番格納
			foreach ( KeyValuePair<string,VarEntity> pair in define ) {

				// The "ID" key never reads from the XML; it takes the stored running number and
				// advances it, and the setting is saved at once, so a number is used up even if
				// the duplicate check or the workbook save later fails.
				if ( pair.Key == "ID" ) {
					
					// 連番を設定
					pair.Value.XmlVar = Properties.Settings.Default.Identity.ToString();
					// アイデンティティを加算
					Properties.Settings.Default.Identity ++ ;
					Properties.Settings.Default.Save() ;
				}
				else {
					
					// EditionからDefineVarを参照して値を取得
					pair.Value.XmlVar = GetElementsByTagName( xmlDoc, pair.Value.DefineVar ) ;
				}
			}
			return define ;
		}

		/// <summary>
		/// Editionファイルから取得したXmlDocumentから指定したエレメント名の値を取得します。
		/// </summary>
		/// <param name="xmlDoc"></param>
		/// <param name="tagName"></param>
		/// <returns> 　値の存在しない場合は空文字列を返します </returns>
		private static string GetElementsByTagName( XmlDocument xmlDoc, string tagName ) {
			
			string result = "" ;
			
			XmlElement rootElement = xmlDoc.DocumentElement ;

			// A definition value may join several tags with '&', e.g. "LastName&FirstName" yields
			// "Yamada Taro"; tags not found are skipped, and the space stands only between found values.
			string[] nodeList = tagName.Split('&');

			for ( int i = 0 ; i < nodeList.Length; i++) {
				
				XmlNodeList valueNode = rootElement.GetElementsByTagName(nodeList[i]);
				
				if ( valueNode.Count > 0 ) {
					if ( result.Length == 0 ) {
						result = valueNode.Item(0).InnerText ;
					}
					else {
						result = result + " " + valueNode.Item(0).InnerText ;
					}
				}
			}

			return result ;
		}

		/// <summary>
		/// 値要素から対象キーを取得します
		/// </summary>
		/// <param name="define">値要素</param>
		/// <param name="targetDefineVar">キーを参照するためのValue値</param>
		/// <returns>キー要素 (空文字列 -> 存在しない場合) </returns>
		private static string GetDefineKey( Dictionary<string,VarEntity> define, string targetDefineVar ) {

			foreach ( KeyValuePair<string ,VarEntity> pair in define) {
				if (pair.Value.DefineVar == targetDefineVar ) {
					return pair.Key ;
				}
			}
			return "" ;
		}

		/// <summary>
		/// 定義シートから対象ローン種別の定義を取得します。
		/// </summary>
		/// <param name="loanType">対象ローン種別</param>
		/// <param name="workbook">対象定義シートファイル</param>
		/// <returns>Dictionary&lt;string,VarEntity&gt;</returns>
		private static Dictionary<string,VarEntity> GetLoanTypeDefine ( string loanType, IWorkbook workbook ) {

			// ローン種別定義シートの絶対参照
			IWorksheet sheet = workbook.Worksheets["定義"] ;
			
			int row = 0 ;

			// ローン種別を検索し、定義開始行まで検索を継続
			while( sheet.Cells[row,0].Text.Trim( ' ', '　' ) != loanType ) {
				row ++ ;
			}
			
			try {
				// 定義格納エンティティを初期化
				Dictionary<string,VarEntity> define = new Dictionary<string, VarEntity>() ;

				// ローン名から定義開始行を読み飛ばす。
				row ++ ;

				// Definition rows follow the loan-type row and keep column A empty; the next
				// non-empty cell in column A (the next loan type), or an empty column B, ends the
				// block. Column B is the header key and column C the XML tag spec.
				while( sheet.Cells[row,0].Text.Trim( ' ', '　' ).Length == 0 && sheet.Cells[row,1].Text.Trim( ' ', '　' ).Length != 0 ) {

					// 定義要素を作成
					VarEntity entity = new VarEntity() ;
					entity.DefineVar = sheet.Cells[row, 2].Text ;

					// 定義を格納
					define.Add( sheet.Cells[row, 1].Text, entity );
					
					row ++ ;
				}
				
				return define ;
			}
			catch ( ArgumentException ) {
				// 同一キーが存在した場合の処理
				throw new ApplicationException( string.Format( "定義シートに同一項目が二重に定義されています。ローン種別 : {0} 行番号 : {1}", loanType, row ) ) ;
			}
			catch ( Exception e ) {
				throw e ;
			}
		}

		/// <summary>
		/// 対象シート内にTargetIDが存在するかどうかを検索します。
		/// </summary>
		/// <param name="targetID">検索対象値</param>
		/// <param name="targetDefineKey">検索対象定義名</param>
		/// <param name="sheet">対象シート</param>
		/// <returns>
		/// true  : ターゲットIDが存在しない場合
		/// false : ターゲットIDが存在した場合
		/// </returns>
		private static bool NotExistsFileID( string targetID, string targetDefineKey, IWorksheet sheet ) {
			
			int row = 0 ;
			int cell = 0 ;

			// ターゲット定義と同じ列を参照
			while( sheet.Cells[0, cell].Text.Trim( ' ', '　' ) != targetDefineKey) { 
				cell ++ ;
			}

			// ターゲットフィード探索
			while( sheet.Cells[row, cell].Text.Trim( ' ', '　' ).Length != 0 ) {
				
				if ( sheet.Cells[row, cell].Text.Trim( ' ', '　' ) == targetID ) {
					// ID重複あり
					return false ;
				}
				row++ ;
			}
			return true;
		}

		/// <summary>
		/// Excelファイルを開きます。
		/// </summary>
		/// <param name="excelPath"></param>
		public static void ExcelOpen ( string excelPath ) {
			try {
				Process.Start( excelPath ) ;
			}
			catch ( Exception e ) {
				MessageBox.Show( e.Message+"\n"+ e.StackTrace,
				                "",MessageBoxButtons.OK,MessageBoxIcon.Error ) ;
			}
		}
		
		public static string GetOpenFilePath() {
			string openFileName = "" ;
			try {
				OpenFileDialog openFileDialog1 = new OpenFileDialog();
				openFileDialog1.InitialDirectory = Properties.Settings.Default.PrintCreditDirectory ;
				openFileDialog1.Filter = "PrintCreditファイル(*.printcredit)|*.printcredit";
				openFileDialog1.FilterIndex = 0 ;
				openFileDialog1.Title = PRINTCREDIT_FILEDIALOG_TITLE ;

				if (openFileDialog1.ShowDialog() == DialogResult.OK) {
					openFileName = openFileDialog1.FileName ;
				}
				// Dispose is skipped if ShowDialog throws, and the catch then returns an empty
				// path, the same as a cancel.
				openFileDialog1.Dispose();
				return openFileName ;
			}
			catch {
				return "" ;
			}
		}
		
		public static string GetOpenTemplatePath() {
			string templatePath = "";
			try {
				OpenFileDialog openFileDialog1 = new OpenFileDialog();
				openFileDialog1.InitialDirectory = @"C:\";
				openFileDialog1.Filter = "顧客管理ファイル(*.xls)|*.xls";
				openFileDialog1.FilterIndex = 0 ;
				openFileDialog1.Title = TEMPLATE_FILEDIALOG_TITLE ;
				if (openFileDialog1.ShowDialog() == DialogResult.OK){
					templatePath = openFileDialog1.FileName ;
				}
				openFileDialog1.Dispose();
				return templatePath ;
			}
			catch {
				return "" ;
			}
		}
	}

	public class VarEntity {

		private string _defineVar ;
		private string _xmlVar ;
		
		
		public string DefineVar {
			get { return _defineVar ; }
			set { _defineVar = value ; }
		}

		public string XmlVar {
			get { return _xmlVar ; }
			set { _xmlVar = value ; }
		}
	}

}
