/*
 * Sets the label's font size on every layout pass from its longest word and its parent's width,
 * then clamps the size to the range 11 to 16.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace Zalvira.UI.Controls
{
    public class AutoSizeLabel : Label
    {
        public const int BaseFontSize = 13;

        public const int BaseFontSizeWordLength = 10;

        public const double BaseParentWidth = 77.5;

        public const int MaximumFontSize = 16;

        public const int MinimumFontSize = 11;

        public AutoSizeLabel()
        {
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (string.IsNullOrWhiteSpace(Text))
            {
                // Returning early also keeps Max from running on an empty word list.
                return;
            }

            int maxWordLength = Text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                                    .Max(p => p.Length);
            // Longest word of 9 characters and a parent 155 wide: 13 × 10/9 ≈ 14.4, times 2 ≈
            // 28.9, clamped to 16; the int cast truncates, so 14.4 would become 14.
            double fontSize = BaseFontSize * ((double)BaseFontSizeWordLength / maxWordLength);
            double resizeFactor = ((VisualElement)Parent).Width / BaseParentWidth;

            fontSize *= resizeFactor;
            FontSize = (int)Math.Max(MinimumFontSize, Math.Min(MaximumFontSize, fontSize));
        }
    }
}
