/*
 * A text box that shows the currency keypad and, after each change, rewrites its text as a parsed
 * number, restoring the last valid value when the input does not parse.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace QiCheBaoJia.Control
{
    public class NumericTextBox : TextBox
    {
        /// <summary>
        /// Holds the last successfully parsed value. 0 also means none, so a failed parse while it
        /// is 0 clears the box.
        /// </summary>
        private double oldNumeric;
        public NumericTextBox()
        {
            this.InputScope = new InputScope();
            this.InputScope.Names.Add(new InputScopeName { NameValue = InputScopeNameValue.CurrencyAmount });
            TextChanged += ToNumeric;
        }

        public void ToNumeric(object sender, TextChangedEventArgs e) 
        {
            // Setting Text below raises TextChanged again, so the handler detaches while it runs
            // and every return path reattaches it.
            TextChanged -= ToNumeric;
            TextBox textbox = sender as TextBox;
            if (textbox == null)
            {
                TextChanged += ToNumeric;
                return;
            }
            if (string.IsNullOrEmpty(textbox.Text.Trim()))
            {
                TextChanged += ToNumeric;
                return;
            }
            bool isPoint = false;
            // A trailing point is cut off for parsing and added back afterwards, so "3." is parsed
            // as 3 and shown again as "3.".
            if (textbox.Text.Trim().ToArray()[textbox.Text.Trim().Length - 1].ToString() =="." )
            {
                isPoint = true;
                textbox.Text = textbox.Text.Trim().Substring(0, textbox.Text.Trim().Length-1);
            }
            double Dec = 0;
            if (Double.TryParse(textbox.Text.Trim(), out Dec))
            {
                oldNumeric = Dec;
                if (isPoint)
                {
                    textbox.Text = Dec.ToString() + ".";
                }
                // A number with a point is left as typed, so "1.0" can be typed on the way to "1.05".
                else if (!textbox.Text.Contains("."))
                {
                    textbox.Text = Dec.ToString();
                }
            }
            else
            {
                // Unparsable input such as "12a" reverts to the last value, 12, or becomes empty
                // when no value was kept.
                if (oldNumeric == 0)
                {
                    textbox.Text = "";
                }
                else
                {
                    textbox.Text = oldNumeric.ToString();
                }
            }

            // A lone zero is cleared, so typing "0" or "00" leaves the box empty.
            if (textbox.Text == "0")
            {
                textbox.Text = "";
            }
            // Moves the caret to the end after the text has been rewritten.
            textbox.SelectionStart = textbox.Text.Length;
            TextChanged += ToNumeric;
        }
    }
}
