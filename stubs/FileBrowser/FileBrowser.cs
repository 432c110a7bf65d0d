// Stand-in for the Crosstales file browser (Crosstales.FB): a console dialog. It prints the dialog's title and
// reads the path from the next line of standard input; an empty line is a cancel and gives "".
using System;

namespace Crosstales.FB
{
	public struct ExtensionFilter
	{
		public string Name;
		public string[] Extensions;

		public ExtensionFilter(string filterName, params string[] filterExtensions)
		{
			Name = filterName;
			Extensions = filterExtensions;
		}
	}

	public static class FileBrowser
	{
		public static string SaveFile(string title, string directory, string defaultName, params ExtensionFilter[] extensions) => Ask(title, extensions);

		public static string OpenSingleFile(string title, string directory, params ExtensionFilter[] extensions) => Ask(title, extensions);

		static string Ask(string title, ExtensionFilter[] extensions)
		{
			Console.WriteLine($"{title} ({string.Join(", ", Array.ConvertAll(extensions, e => "*." + string.Join(", *.", e.Extensions)))}): path?");
			return Console.ReadLine()?.Trim() ?? "";
		}
	}
}
