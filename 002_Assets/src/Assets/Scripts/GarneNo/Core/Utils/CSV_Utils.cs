/*
 * Reads a delimited text file into an XLS_Book holding a single table named "CSV", with one row
 * per line. Each line is split on ';' or ',' with simple quote handling. Every row is then padded
 * with empty cells up to the widest row, and each column gets width 15. Failures are reported
 * through result and errorString instead of an exception.
 */
using ExtensionMethods;
using GarneNo;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace GarneNo.Core.Utils
{
	public class CSV_Utils
	{
		/// <summary>
		/// Replaced by a new book at the start of each read, so the returned object is never shared
		/// with an earlier call.
		/// </summary>
		XLS_Book _Book;

		/// <summary>
		/// Set on every call: Comma gives ',' and any other delimiter gives ';'.
		/// </summary>
		char _delim = ';';

		public XLS_Book Read_CSV(string folder, string filename, CSV_Delimiter Delimiter, out bool result, out string errorString)
		{
			errorString = "";
			result = true;

			if (Delimiter == CSV_Delimiter.Comma) _delim = ',';
			else _delim = ';';
			// The file path is built from folder and filename; a missing file makes the reader
			// throw and lands in the catch below.
			string _file = Path.Combine(folder, filename);
			try
			{
				//чтение
				_Book = new XLS_Book();
				XLS_Table tbl = new XLS_Table();
				tbl.Name = "CSV";
				_Book.Tables.Add(tbl);
				// curCount tracks the widest row seen, and globcount counts lines read.
				int curCount = 0;
				int globcount = 0;

				StreamReader sr = new StreamReader(_file);
				while (sr.Peek() >= 0)
				{
					XLS_Row row = new XLS_Row();
					XLS_Cell celll = new XLS_Cell();
					// Each physical line is parsed on its own, and inQuotes starts false for each
					// one, so a quoted value cannot span lines.
					string ss = sr.ReadLine();
					UnityEngine.Debug.Log(ss);
					string str = "";
					bool inQuotes = false;
					for (int j = 0; j < ss.Length; j++)
					{
						// A quote opens quoted mode only at the start of a field; a quote in the
						// middle of an unquoted field is dropped. For example, the line
						// "a;b";"x""y" yields the cells a;b and x"y.
						if (ss[j].Equals('"') && (inQuotes || str == ""))
						{
							// Inside quotes, a doubled quote becomes one literal quote and the
							// second one is skipped; any other quote closes the quoted value.
							if (inQuotes && j + 1 < ss.Length && ss[j + 1].Equals('"')) { str += '"'; j++; }
							else inQuotes = !inQuotes;
						}
						else if (ss[j].Equals(_delim) && !inQuotes)
						{
							celll.value = str;
							row.Cells.Add(celll);
							celll = new XLS_Cell();
							str = "";
						}
						else if (!ss[j].Equals('"')) str += ss[j];

					}
					// The last field is always added, so an empty line gives one empty cell and
					// "a;" gives two cells.
					celll.value = str;
					row.Cells.Add(celll);
					if (row.Cells.Count > curCount) curCount = row.Cells.Count;
					globcount++;
					tbl.Rows.Add(row);
				}
				// Short rows get empty cells appended. For example, rows of 3 and 5 cells both end
				// with 5.
				foreach (XLS_Row r in tbl.Rows) while (r.Cells.Count < curCount) r.Cells.Add(new XLS_Cell());
				tbl.RowsCount = globcount;
				tbl.ColumnsCount = curCount;
				tbl.ColumnsWidth = new float[curCount];
				for (int j = 0; j < curCount; j++)
				{
					tbl.ColumnsWidth[j] = 15;
				}
				sr.Close();
			}
			catch (Exception e)
			{
				// The returned book still holds whatever was read before the failure; for a
				// missing file, that is the empty "CSV" table.
				result = false;
				errorString = "CSV Read error\n" + e.ToString();
			}

			return _Book;
		}

	}

}
