using System;
using System.Collections.Generic;
using System.Text;

namespace Alrilix.Common.Extensions
{
	public static class StringExtensions
	{
		/// <summary>
		/// Breaks the text into lines of at most width characters, at spaces where it can and inside
		/// longer words otherwise, keeping the text's own line breaks. Lines are joined by "\r\n".
		/// </summary>
		public static string WordWrap(this string text, int width)
		{
			var lines = new List<string>();
			foreach (var paragraph in text.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None))
			{
				var line = new StringBuilder();
				foreach (var word in paragraph.Split(' '))
				{
					if (line.Length > 0 && line.Length + 1 + word.Length > width)
					{
						lines.Add(line.ToString());
						line.Clear();
					}
					else if (line.Length > 0)
					{
						line.Append(' ');
					}

					var rest = word;
					while (width > 0 && rest.Length > width)
					{
						lines.Add(rest.Substring(0, width));
						rest = rest.Substring(width);
					}

					line.Append(rest);
				}

				lines.Add(line.ToString());
			}

			return string.Join("\r\n", lines);
		}
	}
}
