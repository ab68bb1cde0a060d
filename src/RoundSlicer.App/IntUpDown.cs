/*
 * Lets designers and callers work with Value, Maximum and Minimum as int by hiding each decimal
 * member of NumericUpDown with new and converting on the way in and out.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace RoundSlicer.App
{
    /// <summary>
    /// 整数値のアップダウン コントロールを表します。
    /// </summary>
    [DefaultBindingPropertyAttribute("Value")]
    [DefaultPropertyAttribute("Value")]
    public class IntUpDown : NumericUpDown
    {
        /// <summary>
        /// 整数値のアップダウン コントロールにおける現在の値を取得または設定します。
        /// </summary>
        [DescriptionAttribute("整数値のアップダウン コントロールにおける現在の値です。")]
        [DefaultValueAttribute(0)]
        public new int Value
        {
            get
            {
                // The explicit decimal-to-int cast drops any fractional part, e.g. 2.7 reads as 2,
                // and throws OverflowException if the decimal lies outside int range.
                return (int)base.Value;
            }
            set
            {
                // The implicit int-to-decimal conversion is exact; the base setter still throws
                // ArgumentOutOfRangeException when the value is outside Minimum and Maximum.
                base.Value = value;
            }
        }

        /// <summary>
        /// 整数値のアップダウン コントロールの最大値を取得または設定します。
        /// </summary>
        [DescriptionAttribute("整数値のアップダウン コントロールの最大値を示します。")]
        [DefaultValueAttribute(100)]
        public new int Maximum
        {
            get
            {
                // Same truncating cast as Value, so a Maximum of 10.5 set through the base type
                // reads back as 10.
                return (int)base.Maximum;
            }
            set
            {
                base.Maximum = value;
            }
        }

        /// <summary>
        /// 整数値のアップダウン コントロールの最小値を取得または設定します。
        /// </summary>
        [DescriptionAttribute("整数値のアップダウン コントロールの最小値を示します。")]
        [DefaultValueAttribute(0)]
        public new int Minimum
        {
            get
            {
                return (int)base.Minimum;
            }
            set
            {
                base.Minimum = value;
            }
        }

        /// <summary>
        /// 整数値のアップダウン コントロールを表す新しいインスタンスを初期化します。
        /// </summary>
        public IntUpDown()
        {
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            SuspendLayout();
            // 
            // IntUpDown
            // 
            TextAlign = HorizontalAlignment.Right;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            ResumeLayout(false);
        }

    }
}
