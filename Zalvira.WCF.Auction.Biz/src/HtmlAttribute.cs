/*
 * Fills an HTML description template with one product's data. AttributeList supplies the
 * placeholder names and tags a template can use, and BuildHTML consumes a template written with
 * them: it first expands the block between two AttributeList comment markers once per product
 * attribute, then swaps single-value placeholders for product fields. Neither method keeps state
 * between calls.
 */
using Zalvira.WCF.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Zalvira.WCF.Auction.Biz
{
    /// <summary>
    /// Business object for html attributes
    /// </summary>
    public class HtmlAttribute : Poco
    {
        #region PrivateMembers

        private string _AttributeName;
        private string _AttributeTag;

        #endregion

        #region Properties

        /// <summary>
        /// The attrubite name that will be listed in the UI
        /// </summary>
        public string AttributeName { get { return _AttributeName; } set { SetProperty<string>(ref _AttributeName, value); } }

        /// <summary>
        /// The HTML tag associated with the name
        /// </summary>
        public string AttributeTag { get { return _AttributeTag; } set { SetProperty<string>(ref _AttributeTag, value); } }

        #endregion

        #region Static Methods


        /// <summary>
        /// Builds a list of supported attributes
        /// </summary>
        /// <returns></returns>
        public static List<HtmlAttribute> AttributeList()
        {
            // Each call builds a new list. The Attribute List tag is a whole table whose row sits
            // between two copies of the marker BuildHTML splits on, giving the three-part shape
            // that method expands.
            return new List<HtmlAttribute>()
            {
                new HtmlAttribute(){AttributeName = "Title", AttributeTag = "{Title}"},
                new HtmlAttribute(){AttributeName = "Description", AttributeTag = "{Description}"},
                new HtmlAttribute(){AttributeName = "Condition", AttributeTag = "{Condition}"},
                new HtmlAttribute(){AttributeName = "Condition Notes", AttributeTag = "{ConditionNotes}"},

                new HtmlAttribute()
                {
                    AttributeName = "Attribute List",
                    AttributeTag = "<Table>\r\n<!--AttributeList-->\r\n<tr>\r\n    <td>{AttTitle}</td><td>{AttValue}</td>\r\n</tr>\r\n<!--AttributeList-->\r\n</Table>"
                },
                new HtmlAttribute(){AttributeName = "Actual Weight", AttributeTag = "{Weight}"},
                new HtmlAttribute(){AttributeName = "Shipping Weight", AttributeTag = "{ShippingWeight}"},
                new HtmlAttribute(){AttributeName = "Dimensions", AttributeTag = "{Dimensions}"},
                new HtmlAttribute(){AttributeName = "Origin Building", AttributeTag = "{OriginBuilding}"},
            };


        }

        /// <summary>
        /// builds the final HTML description
        /// </summary>
        /// <param name="htmlTemplate"></param>
        /// <param name="product"></param>
        /// <returns></returns>
        public static string BuildHTML(string htmlTemplate, Product product)
        {
            if (string.IsNullOrEmpty(htmlTemplate)) { return string.Empty; }
            StringBuilder finalTemplate = new StringBuilder();
            var tempTemplate = string.Empty;
            var tempClosingTagText = string.Empty;
            var wasTagremoved = false;
            // The split yields three parts only when the marker occurs exactly twice: text before,
            // the row template, text after.
            var templatedParsed = htmlTemplate.Split(new string[] { "<!--AttributeList-->" }, StringSplitOptions.None);

            if (templatedParsed.Length == 3)
            {
                var templateAttribMark = templatedParsed[1];
                StringBuilder templateAttributeToParse = new StringBuilder();
                var previousAttributeName = string.Empty;

                string concatenatedReconstructedString = string.Empty;
                string concatenatedReconstructedStringFull = string.Empty;
                // Attributes are walked in list order, and only consecutive entries with the same
                // name merge into one row, since previousAttributeName holds just the last kept
                // attribute.
                foreach (ProductAttribute productAttribute in product.Attributes.Value)
                {
                    // Empty values and "does not apply" in any letter case are skipped without
                    // resetting previousAttributeName, so a skipped entry between two same-named
                    // ones does not split them.
                    if (!string.IsNullOrEmpty(productAttribute.Value)
                     && productAttribute.Value.ToLower() != "does not apply")
                    {
                        if (previousAttributeName != productAttribute.Name)
                        {
                            previousAttributeName = productAttribute.Name;
                            // A new name fills a fresh copy of the row template; if the previous
                            // row had its closing tag stripped, that tag is put back in front of
                            // the new row.
                            concatenatedReconstructedString = wasTagremoved ? tempClosingTagText + templateAttribMark.Replace("{AttTitle}", productAttribute.Name).Replace("{AttValue}", productAttribute.Value).ToString() : templateAttribMark.Replace("{AttTitle}", productAttribute.Name).Replace("{AttValue}", productAttribute.Value).ToString();
                            wasTagremoved = false;
                            templateAttributeToParse.Append(concatenatedReconstructedString);
                        }
                        else
                        {
                            string concatenatedString = concatenatedReconstructedString;
                            // The first repeat of a name strips one closing tag kind from the last
                            // row, trying <br></p>, then <br>, then </p>, and keeps it in
                            // tempClosingTagText; if the row ends in a line break, every CRLF in
                            // it is removed too, so later values join the same line.
                            if (!wasTagremoved)
                            {
                                if (concatenatedString.Contains("<br></p>"))
                                {
                                    wasTagremoved = true;
                                    concatenatedString = concatenatedString.Replace("<br></p>", "");
                                    tempClosingTagText = "<br></p>";
                                    concatenatedString = concatenatedString.EndsWith("\r\n") ? concatenatedString.Replace("\r\n", "") : concatenatedString;
                                }
                                else if (concatenatedString.Contains("<br>"))
                                {
                                    wasTagremoved = true;
                                    concatenatedString = concatenatedString.Replace("<br>", "");
                                    tempClosingTagText = "<br>";
                                    concatenatedString = concatenatedString.EndsWith("\r\n") ? concatenatedString.Replace("\r\n", "") : concatenatedString;
                                }
                                else if (concatenatedString.Contains("</p>"))
                                {
                                    wasTagremoved = true;
                                    concatenatedString = concatenatedString.Replace("</p>", "");
                                    tempClosingTagText = "</p>";
                                    concatenatedString = concatenatedString.EndsWith("\r\n") ? concatenatedString.Replace("\r\n", "") : concatenatedString;
                                }
                            }

                            string value = ", " + productAttribute.Value;
                            // With nothing stripped the value goes before the row's last </td>,
                            // otherwise at the end. Example: <td>Color</td><td>Red</td> plus a
                            // second Color of Blue gives <td>Color</td><td>Red, Blue</td>.
                            int cellEnd = wasTagremoved ? -1 : concatenatedString.LastIndexOf("</td>", StringComparison.Ordinal);
                            concatenatedReconstructedStringFull = concatenatedString = cellEnd >= 0 ? concatenatedString.Insert(cellEnd, value) : concatenatedString + value;
                            // The builder already holds the previous row text, so it is swapped
                            // for the extended text, which becomes the row the next repeat works
                            // from.
                            templateAttributeToParse.Replace(concatenatedReconstructedString, concatenatedReconstructedStringFull);
                            concatenatedReconstructedString = concatenatedReconstructedStringFull;
                        }
                    }
                }
                finalTemplate = templateAttributeToParse;
                tempTemplate = templatedParsed[0] + finalTemplate.ToString() + templatedParsed[2];
            }
            else
            {
                // With any other marker count the template is kept whole, markers included, and
                // only the placeholders below are filled.
                tempTemplate = htmlTemplate;
            }

            tempTemplate = tempTemplate.Replace("{Title}", product.Title);
            // A null description becomes N/A; CRLF is replaced before lone LF so each Windows line
            // break becomes one <br />.
            tempTemplate = tempTemplate.Replace("{Description}", product.Description == null ? "N/A" : product.Description.Replace("\r\n", "<br />").Replace("\n", "<br />"));
            tempTemplate = tempTemplate.Replace("{Condition}", product.Condition ?? "");
            tempTemplate = tempTemplate.Replace("{ConditionNotes}", product.ConditionNotes ?? "");
            // Zero weights, unit or shipping, print as N/A rather than 0.
            tempTemplate = tempTemplate.Replace("{Weight}", product.UnitWeight == 0 ? "N/A" : product.UnitWeight.ToString());
            tempTemplate = tempTemplate.Replace("{ShippingWeight}", product.SgwShippingWeight == 0 ? "N/A" : product.SgwShippingWeight.ToString());
            tempTemplate = tempTemplate.Replace("{Dimensions}", product.Dimensions ?? "");
            // When the first item or its origin building is missing the value is null, and
            // string.Replace with null removes the placeholder.
            tempTemplate = tempTemplate.Replace("{OriginBuilding}", product.Items.Value?.FirstOrDefault()?.OriginBuilding?.FriendlyName);

            // {ImageURL} is filled only when the first image has a non-empty URL; otherwise the
            // placeholder stays in the output.
            if (product.Images != null && product.Images.Value.Count > 0 && !string.IsNullOrEmpty(product.Images.Value.FirstOrDefault()?.ImageUrl))
            {
                tempTemplate = tempTemplate.Replace("{ImageURL}", product.Images.Value.FirstOrDefault().ImageUrl);
            }
            return tempTemplate;
        }
        #endregion

        #region Constructor

        public HtmlAttribute() : base(true) { }

        #endregion
    }
}
