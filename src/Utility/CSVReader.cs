/*
 * Splits CSV text into rows of fields, read either from a file by Read or from a string by
 * SetElements. Fields are split on every comma with no quoting, and blank lines are dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Utility
{
	public class CSVReader
	{
		private string _path = string.Empty;

		private List<List<string>> _elements;

		public List<List<string>> Elements
		{
			get
			{
				return _elements;
			}
			set
			{
				_elements = value;
			}
		}

		public string Path
		{
			get
			{
				return _path;
			}
			set
			{
				_path = value;
			}
		}

		public CSVReader()
		{
			Path = string.Empty;
			Elements = null;
		}

		/// <summary>
		/// Clears earlier results first, so a missing file leaves Path empty and Elements null, and
		/// returns false.
		/// </summary>
		public bool Read(string path)
		{
			Path = string.Empty;
			Elements = null;
			if (!File.Exists(path))
			{
				return false;
			}
			Path = path;
			string text = string.Empty;
			using (StreamReader streamReader = new StreamReader(Path))
			{
				text = streamReader.ReadToEnd();
				streamReader.Close();
			}
			if (!SetElements(text))
			{
				return false;
			}
			return true;
		}

		public bool SetElements(string data)
		{
			Elements = null;
			// Splitting on both \r and \n turns each CRLF into an empty entry, which the empty
			// check drops; "a,b\r\nc" gives rows [a,b] and [c].
			string[] lines = data.Split(new char[2]
			{
				'\r',
				'\n'
			});
			Elements = new List<List<string>>();
			foreach (string line in lines)
			{
				if (!string.IsNullOrEmpty(line))
				{
					List<string> item = new List<string>(line.Split(','));
					Elements.Add(item);
				}
			}
			return true;
		}
	}
}
