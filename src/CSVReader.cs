/*
 * Loads a comma-separated text file into memory when constructed and serves its cells by row and
 * column. parse splits every line on each comma, with no handling of quotes, and keeps one string
 * array per line; the getters read those arrays, returning an empty string past the last row or
 * column, and the numeric getters turn that or any unparsable text into zero.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

///----------------------------
public class CSVReader
{
	string m_path;
	ArrayList m_strings = null;
	
	///--------------------
	public CSVReader(string path)
	{
		parse(path);
	}
	
	///--------------------
	public void parse(string path)
	{
		this.m_path = path;

		Debug.Log(path + "\n");
		FileInfo info = new FileInfo(path);
		if (info == null || !info.Exists)
		{
			Debug.Log("[" + this.m_path + "] is not found");
			return ;
		}
		
		StreamReader reader = new StreamReader(this.m_path);
		if (reader == null)
		{
			Debug.Log("[" + this.m_path + "] is not readable");
			return ;
		}
		
		m_strings = new ArrayList();
		
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			// Splitting "a,,b" yields three cells with an empty middle one, and a blank line
			// yields a single empty cell.
			string[] words = line.Split(","[0]);
			m_strings.Add(words);
		}
		reader.Close();
	}
	
	///--------------------
	public string get(int row, int col)
	{
		if (getRowSize() <= row)
		{
			return string.Empty;
		}
		
		string[] words = (string[])m_strings[row];
		if (words.Length <= col)
		{
			return string.Empty;
		}
		
		return words[col];
	}
	
	///--------------------
	public int getRowSize()
	{
		return m_strings.Count;
	}
	
	///--------------------
	public int getColumnSize(int row)
	{
		if (getRowSize() <= row)
		{
			return 0;
		}
		
		string[] words = (string[])m_strings[row];
		return words.Length;
	}
	
	///--------------------
	public int getInt(int row, int col)
	{
		string str = get(row, col);
		int retValue = 0;
		// TryParse leaves retValue at 0 when parsing fails, so "abc" and a missing cell both give
		// 0.
		int.TryParse(str, out retValue);
		return retValue;
	}
	
	///--------------------
	public float getFloat(int row, int col)
	{
		string str = get(row, col);
		float retValue = 0.0f;
		float.TryParse(str, out retValue);
		return retValue;
	}

	///--------------------
	public double getDouble(int row, int col)
	{
		string str = get(row, col);
		double retValue = 0.0;
		double.TryParse(str, out retValue);
		return retValue;
	}
}
