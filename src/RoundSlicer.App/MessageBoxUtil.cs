using System;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace RoundSlicer.App
{
    /// <summary>
    /// メッセージボックスを処理するための静的ユーティリティクラスです。
    /// </summary>
    public static class MessageBoxUtil
    {
        /// <summary>
        /// Runs once before the class is first used, so no title is null unless a caller assigns
        /// null; later dialogs pick up any overwritten values.
        /// </summary>
        static MessageBoxUtil()
        {
            InformationTitle = "Information";
            ErrorTitle = "Error";
            ConfirmTitle = "Confirm";
            QuestionTitle = "Question";
            // The about dialog shows empty title text unless a caller sets one.
            AboutTitle = string.Empty;

            VersionFormat = "{0} version {1}";
        }

        /// <summary>
        /// インフォメーション メッセージボックスのタイトル文字列を取得または設定します。
        /// </summary>
        public static string InformationTitle
        {
            get;
            set;
        }

        /// <summary>
        /// エラー メッセージボックスのタイトル文字列を取得または設定します。
        /// </summary>
        public static string ErrorTitle
        {
            get;
            set;
        }

        /// <summary>
        /// 確認メッセージボックスのタイトル文字列を取得または設定します。
        /// </summary>
        public static string ConfirmTitle
        {
            get;
            set;
        }

        /// <summary>
        /// 選択メッセージボックスのタイトル文字列を取得または設定します。
        /// </summary>
        public static string QuestionTitle
        {
            get;
            set;
        }

        /// <summary>
        /// バージョン情報ダイアログボックスのタイトル文字列を取得または設定します。
        /// </summary>
        public static string AboutTitle
        {
            get;
            set;
        }

        /// <summary>
        /// バージョン文字列の書式を取得または設定します。
        /// </summary>
        public static string VersionFormat
        {
            get;
            set;
        }

        #region インフォメーションダイアログ
        /// <summary>
        /// インフォメーションダイアログを表示します。
        /// </summary>
        /// <param name="message">ダイアログに表示する通知。</param>
        public static void ShowInformationDialog(string message)
        {
            MessageBox.Show(message, InformationTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        #endregion

        #region エラーダイアログ
        /// <summary>
        /// エラーダイアログを表示します。
        /// </summary>
        /// <param name="message">ダイアログに表示する通知。</param>
        public static void ShowErrorDialog(string message)
        {
            MessageBox.Show(message, ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        #endregion

        #region OKキャンセルダイアログ
        /// <summary>
        /// OKキャンセルダイアログを表示します。
        /// </summary>
        /// <param name="message">ダイアログに表示する通知。</param>
        /// <returns>ダイアログ結果。</returns>
        public static DialogResult ShowOKCancelDialog(string message)
        {
            // Button1 makes OK the default, so Enter confirms.
            return ShowOKCancelDialog(message, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// OKキャンセルダイアログを表示します。
        /// </summary>
        /// <param name="message">ダイアログに表示する通知。</param>
        /// <param name="defaultButton">既定のボタンを指定します。</param>
        /// <returns>ダイアログ結果。</returns>
        public static DialogResult ShowOKCancelDialog(string message, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(message, ConfirmTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, defaultButton);
        }
        #endregion

        #region はいいいえダイアログ
        /// <summary>
        /// はいいいえダイアログを表示します。
        /// </summary>
        /// <param name="message">ダイアログに表示する通知。</param>
        /// <returns>ダイアログ結果。</returns>
        public static DialogResult ShowYesNoDialog(string message)
        {
            // Button1 is Yes here; pass Button2 to make No the default.
            return ShowYesNoDialog(message, MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// はいいいえダイアログを表示します。
        /// </summary>
        /// <param name="message">ダイアログに表示する通知。</param>
        /// <param name="defaultButton">既定ボタン。</param>
        /// <returns>ダイアログ結果。</returns>
        public static DialogResult ShowYesNoDialog(string message, MessageBoxDefaultButton defaultButton)
        {
            // YesNo has no Cancel, so Esc does not dismiss it; the result is Yes or No.
            return MessageBox.Show(message, QuestionTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, defaultButton);
        }
        #endregion

        #region バージョン情報ダイアログボックス
        /// <summary>
        /// バージョン情報を表示します。
        /// </summary>
        /// <remarks>
        /// <para>バージョン情報プロパティは以下のとおりに取得され、以下の書式でテキストボックスに表示されます。</para>
        /// <para><c>[ProductName] version [Version]<br />
        /// [Copyright]</c></para>
        /// </remarks>
        public static void ShowAboutDialog()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            StringBuilder aboutText = new StringBuilder();

            // If either attribute is missing, GetAttribute returns null and reading Product or
            // Version throws NullReferenceException.
            aboutText.AppendFormat(VersionFormat, 
                GetAttribute<AssemblyProductAttribute>(assembly).Product,
                GetAttribute<AssemblyFileVersionAttribute>(assembly).Version);
            aboutText.AppendLine(); // 手動改行
            aboutText.AppendLine(GetAttribute<AssemblyCopyrightAttribute>(assembly).Copyright);

            MessageBox.Show(aboutText.ToString(), AboutTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// アセンブリ属性を取得します。
        /// </summary>
        /// <param name="assembly">アセンブリ。</param>
        /// <returns>属性。</returns>
        private static T GetAttribute<T>(Assembly assembly) where T : Attribute
        {
            // For an Assembly the inherit flag is ignored; the array holds each T applied to the
            // assembly.
            object[] attributes = assembly.GetCustomAttributes(typeof(T), false);
            if (attributes == null || attributes.Length == 0)
            {
                // default(T) is null because T is constrained to Attribute, a reference type.
                return default(T);
            }
            // Only the first match is used; the as cast succeeds because the array was filtered by
            // typeof(T).
            return attributes[0] as T;
        }
        #endregion
    }

}
