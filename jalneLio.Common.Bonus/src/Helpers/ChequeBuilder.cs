/*
 * Builds the printable body of a cheque as a flat list of XML elements. Text templates are split
 * into lines, and each line becomes one element: an empty line a br, a {UrlQRCode: …} line a
 * qrcode, a line starting with [0], [1] or [2] an f0, f1 or f2 element, and any other line a left
 * element. CreateCommentWithFooter renders a rank comment and footer through
 * BonusThresholdSettingsHelper. ToChequeText wraps the list in one split root, and Format turns it
 * into tape-width text lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Alrilix.Common.Extensions;
using Service.Localization.Strings.Services.JalneLio.Common.Bonus;

namespace jalneLio.Common.Bonus.Helpers
{
    public sealed class ChequeBuilder : IEnumerable<XElement>
    {
        /// <summary>
        /// Matches the markup produced for {PromoQRCode} anywhere in a line; group 1 is the URL.
        /// </summary>
        private static readonly Regex UrlQrCodeRegex = new Regex(@"{UrlQRCode: ([^}]+)}", RegexOptions.Compiled);
        /// <summary>
        /// Only matches a prefix at the very start of the string. [0-2]+ also accepts multi-digit
        /// prefixes such as [12], which parse to 12 and make ProcessMarkupForCheque throw, while
        /// [3] does not match and stays in the text.
        /// </summary>
        private static readonly Regex FontSizeRegex = new Regex(@"^\[([0-2]+)\]", RegexOptions.Compiled);

        /// <summary>
        /// Templates and wrapped output are split on this fixed sequence, not on
        /// Environment.NewLine.
        /// </summary>
        private const string Newline = "\r\n";

        public static class Tags
        {
            public const string Left = "left";

            public const string Right = "right";

            public const string Pair = "pair";

            public const string Fit = "fit";

            public const string Br = "br";

            public const string QRCode = "qrcode";

            public const string F0 = "f0";

            public const string F1 = "f1";

            public const string F2 = "f2";

            public const string Split = "split";
        }

        private readonly List<XElement> items;

        public ChequeBuilder()
        {
            this.items = new List<XElement>();
        }

        public decimal BonusSum { get; set; }

        public static ChequeBuilder FromXml(IEnumerable<XElement> source)
        {
            return new ChequeBuilder().Append(source);
        }

        /// <summary>
        /// The parsed root is kept as one item, unlike Append(string), which unwraps a root that
        /// has child elements. A null or empty source gives an empty builder.
        /// </summary>
        public static ChequeBuilder FromChequeXml(string source)
        {
            var chequeBuilder = new ChequeBuilder();

            if (!string.IsNullOrEmpty(source))
            {
                chequeBuilder.items.Add(XElement.Parse(source));
            }

            return chequeBuilder;
        }

        public static ChequeBuilder FromTextTemplate(string text)
        {
            return FromLines(SplitTextTemplate(text));
        }

        /// <summary>
        /// Produces one element per line, in order; a null line throws ArgumentNullException.
        /// </summary>
        public static ChequeBuilder FromLines(IEnumerable<string> lines)
        {
            var builder = new ChequeBuilder();

            builder.items.AddRange(lines.Select(ProcessMarkupForCheque));

            return builder;
        }

        public static ChequeBuilder CreateCommentWithFooter(
            BonusThresholdSettingsHelper helper,
            bool addTestOrganizationFooter)
        {
            var builder = new ChequeBuilder();

            if (helper.ShowComment)
            {
                var commentText = helper.CurrentSettings.CommentText;
                if (!string.IsNullOrEmpty(commentText))
                {
                    builder.Append(FromTextTemplate(helper.ApplyTemplateMacrodefs(commentText)));
                }
            }

            // Unbound customers get the unknown-user footer. Bound ones get a cheque footer when
            // the order is closed or a bill footer while it is open, each in its max-rank variant
            // once NextSettings is null.
            var rankFooter = (!helper.IsUserBinded)
                ? helper.FooterForUnknownUser
                : (helper.NextSettings != null)
                    ? (helper.IsOrderClosed ? helper.FooterForKnownUser : helper.BillFooterForKnownUser)
                    : (helper.IsOrderClosed ? helper.FooterForKnownUserWithMaxRank : helper.BillFooterForKnownUserWithMaxRank);

            if (!string.IsNullOrEmpty(rankFooter))
            {
                builder.Append(FromTextTemplate(helper.ApplyTemplateMacrodefs(rankFooter)));
            }

            if (addTestOrganizationFooter)
            {
                // The test-organization text becomes a single element rather than being split into
                // lines, and its leading newline keeps a font prefix from matching.
                builder.items.Add(ProcessMarkupForCheque(
                    Environment.NewLine +
                    Resources.BraratroBizIsTestOrganizationFooter +
                    Environment.NewLine));
            }

            return builder;
        }

        public ChequeBuilder Append(IEnumerable<XElement> xml)
        {
            this.items.AddRange(xml);
            return this;
        }

        /// <summary>
        /// Whitespace is ignored. A root with child elements, such as the split wrapper from
        /// ToChequeText, is unwrapped into its children; a root without children is added as it is.
        /// </summary>
        public ChequeBuilder Append(string xmlString)
        {
            if (!string.IsNullOrWhiteSpace(xmlString))
            {
                var element = XElement.Parse(xmlString);
                if (element.HasElements)
                {
                    this.items.AddRange(element.Elements());
                }
                else
                {
                    this.items.Add(element);
                }
            }

            return this;
        }

        public ChequeBuilder Left(object content)
        {
            this.items.Add(new XElement(Tags.Left, content));
            return this;
        }

        /// <summary>
        /// Null texts become empty attributes; fit records which side, left or right, is to be
        /// fitted.
        /// </summary>
        public ChequeBuilder Pair(string leftContent, string rightContent, bool fitLeft = false)
        {
            this.items.Add(new XElement(
                Tags.Pair,
                new XAttribute(Tags.Left, leftContent ?? string.Empty),
                new XAttribute(Tags.Right, rightContent ?? string.Empty),
                new XAttribute(Tags.Fit, fitLeft ? Tags.Left : Tags.Right)));
            return this;
        }

        public ChequeBuilder Br()
        {
            this.items.Add(new XElement(Tags.Br));
            return this;
        }

        public string ToChequeText()
        {
            // All items go under one split root without indentation, the form that Append(string)
            // unwraps again.
            return new XElement(Tags.Split, this.items).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Empty lines are kept because of StringSplitOptions.None, so blank template lines later
        /// become br elements.
        /// </summary>
        public static string[] SplitTextTemplate(string text) => text.Split(new[] { "\n", Newline, "\n\r" }, StringSplitOptions.None);

        public static string CleanMarkupForSms(string text)
        {
            if (text == null)
                throw new ArgumentNullException("text");

            // Any QR markup empties the whole result rather than leaving a partial SMS. The font
            // prefix is removed only at the start of the whole text, not on later lines.
            if (UrlQrCodeRegex.IsMatch(text))
            {
                return string.Empty;
            }

            bool startsWithFont = FontSizeRegex.Match(text) is var m && m.Success;

            return startsWithFont ? text.Remove(m.Index, m.Length) : text;
        }

        private static XElement ProcessMarkupForCheque(string text)
        {
            if (text == null)
                throw new ArgumentNullException("text");

            // After the null check this branch only sees the empty string, which becomes a line
            // break.
            if (string.IsNullOrEmpty(text))
            {
                return new XElement(Tags.Br);
            }

            Match urlQrMatch = UrlQrCodeRegex.Match(text);
            // The QR check runs before the font check, so "[1]{UrlQRCode: x}" becomes a qrcode
            // element and its font prefix is dropped.
            if (urlQrMatch.Success)
            {
                return new XElement(Tags.QRCode, urlQrMatch.Groups[1].Value);
            }

            Match fontMatch = FontSizeRegex.Match(text);
            if (!fontMatch.Success)
            {
                return new XElement(Tags.Left, text);
            }
            // Example: "[1]Total" gives <f1>Total</f1>, while "[12]x" parses to 12 and reaches the
            // throwing default branch.
            int fontSize = int.Parse(fontMatch.Groups[1].Value);
            var actualText = text.Remove(fontMatch.Index, fontMatch.Length);
            switch (fontSize)
            {
                case 0:
                    return new XElement(Tags.F0, actualText);
                case 1:
                    return new XElement(Tags.F1, actualText);
                case 2:
                    return new XElement(Tags.F2, actualText);
                default:
                    throw new InvalidOperationException("Not supported font size");
            }
        }

        public string[] Format(int tapeWidth)
        {
            // Each element's text value, including nested text, is word-wrapped to tapeWidth and
            // split into lines, with empty lines dropped. QR elements contribute their URL text
            // here and are appended again as full XML after all text lines.
            var lines = this.items.SelectMany(item => item.Value.WordWrap(tapeWidth).Split(new[] { Newline }, StringSplitOptions.RemoveEmptyEntries)).ToList();

            lines.AddRange(
                this.items
                .Where(item => item.Name == Tags.QRCode)
                .Select(qrElement => qrElement.ToString()));
            return lines.ToArray();
        }

        /// <summary>
        /// Enumeration and Items expose the live list, so later Append calls show through.
        /// </summary>
        public IEnumerator<XElement> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public IEnumerable<XElement> Items
        {
            get { return items; }
        }
    }
}
