/*
 * Static helpers for files under Application.persistentDataPath/UserData. They cover whole-file
 * byte load and save, file and directory deletion, a comma-separated key/list "hash file" format,
 * and regex search of file names. Byte and hash-file data pass through the Aes class unless an
 * overload is called with false, and the short overloads default to true, so a file must be read
 * with the same setting it was written with. SaveBytesFile creates the parent directory, but
 * SaveHashFile does not. The explicit checks report failure through a null or false result plus a
 * Debug log.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using UnityEngine;

public class FileUtility
{
	/// <summary>
	/// The path is rebuilt from persistentDataPath on every access.
	/// </summary>
	public static string PATH_USERDATA{ get{ return Application.persistentDataPath + "/UserData"; } }

	public static string GetPathUserData( string filename ){
		return PATH_USERDATA + "/" + filename;
	}
	
	public static byte[] LoadBytesFile( string path )
	{
		return LoadBytesFile( path, true );
	}
	
	/// <summary>
	/// Returns null when the file does not exist. Otherwise the whole stream length is read in one
	/// call, and the bytes are decrypted after the reader is closed when decrypt is true.
	/// </summary>
	public static byte[] LoadBytesFile( string path, bool decrypt )
	{
		byte[] pBytes = null;
		
		if( File.Exists( path ) )
		{
			FileStream stream = new FileStream( path, FileMode.Open);
			if( stream != null ){
				BinaryReader reader = new BinaryReader(stream);
				if( reader != null ){
					pBytes = reader.ReadBytes( (int)reader.BaseStream.Length );
					
					reader.Close();
					if( decrypt ){
						pBytes = Aes.DecryptByte( pBytes );
					}
					Debug.Log("Load File [OK]: "+path);
				}else{
					Debug.LogError("Load File [Reader Error]: "+path);
				}
				
				stream.Close();
			}else{
				Debug.LogError("Load File [Open Error]: "+path);
			}
		}else{
			Debug.LogError("Load File [Not File]: "+path);
		}
		
		return pBytes;
	}
	
	public static bool SaveBytesFile( string path, byte[] bytes )
	{
		return SaveBytesFile( path, bytes, true );
	}

	public static bool SaveBytesFile( string path, byte[] bytes, bool encrypt )
	{
		// Directoryが存在するか確認
		int idxPath = path.LastIndexOf("/");
		// The later of the last '/' and the last '\\' is used, so either separator works. For
		// example, "a/b\\c.dat" gives index 3 and the directory "a/b". An index of 0 or -1 skips
		// directory creation.
		int idxPath2 = path.LastIndexOf("\\");
		int idxCur = idxPath>idxPath2?idxPath:idxPath2;
		if( idxCur > 0 ){
			string dir_path = path.Substring(0, idxCur);
			if( ! Directory.Exists( dir_path ) ){
				Directory.CreateDirectory( dir_path );
			}
		}
		
		// 保存
		if( encrypt ){
			File.WriteAllBytes( path, Aes.EncryptByte(bytes) );
		}else{
			File.WriteAllBytes( path, bytes );
		}
		
		if( ! File.Exists( path ) ){
			Debug.LogError("Save File [Error]: "+path);
			return false;
		}
		Debug.Log("Save File [OK]: "+path);
		
		return true;
	}
	
	public static bool DeleteFile( string path )
	{
		if( File.Exists( path ) ){
			// Returns false both when the file was absent and when it still exists after Delete.
			File.Delete( path );
			if( ! File.Exists( path ) ){
				Debug.Log("Delete File [OK]: "+path);
				return true;
			}
		}
		return false;
	}

	public static bool DeleteDirectory( string path )
	{
		if( Directory.Exists( path ) ){
			// Directory.Delete without the recursive flag removes only an empty directory. A
			// non-empty one throws an IOException.
			Directory.Delete( path );
			if( ! Directory.Exists( path ) ){
				Debug.Log("Delete Directory [OK]: "+path);
				return true;
			}
		}
		return false;
	}
	
	public static Dictionary<string, List<string>> LoadHashFile( string path )
	{
		return LoadHashFile( path, true );
	}
	
	/// <summary>
	/// Each non-empty line is decrypted first when requested, then split on commas. The first field
	/// becomes the key and the rest become its list. For example, "id,3,7" gives the key "id"
	/// mapped to ["3","7"]. A line with fewer than two fields, such as "id", is dropped.
	/// </summary>
	public static Dictionary<string, List<string>> LoadHashFile( string path, bool decrypt )
	{
		FileInfo fileInfo = new FileInfo( path );
		if( fileInfo != null ){
			FileStream fileStream = fileInfo.OpenRead();
			if( fileStream != null ){
				StreamReader strRead = new StreamReader(fileStream);
				if( strRead != null ){
					Dictionary<string, List<string>> hashList = new Dictionary<string, List<string>>();
					while( strRead.Peek() != -1 ){
						string str = strRead.ReadLine();
						if( str == null || str.Length <= 0 ){
							continue;
						}
						if( decrypt ){
							str = Aes.DecryptString( str );
						}
						string[] arrayData = str.Split (',');
						if( arrayData == null || arrayData.Length < 2 ){
							continue;
						}
						List<string> objList = new List<string> ();
						for (int i = 1; i < arrayData.Length; ++i) {
							objList.Add( arrayData[i] );
						}
						// Dictionary.Add throws an ArgumentException if the same key appears on
						// two lines.
						hashList.Add( arrayData[0], objList );
						
					}
					strRead.Close();
					return hashList;
				}
			}
		}
		return null;
	}
	public static bool SaveHashFile( string path, Dictionary<string, List<string>> hash )
	{
		return SaveHashFile( path, hash, true );
	}
	
	public static bool SaveHashFile( string path, Dictionary<string, List<string>> hash, bool encrypt )
	{
		FileInfo fileInfo = new FileInfo(path);
		if( fileInfo != null ){
			// CreateText overwrites an existing file, and the parent directory is not created
			// here.
			StreamWriter strWrite = fileInfo.CreateText();
			if( strWrite != null ){
				string[] keyArray = new string[hash.Keys.Count];
				hash.Keys.CopyTo( keyArray, 0 );
				// Each key becomes one line: the key followed by ",value" for every list element.
				// Each line is encrypted separately, so LoadHashFile can decrypt line by line. For
				// example, the key "id" with ["3","7"] writes "id,3,7". A key with an empty list
				// writes just "id", which LoadHashFile later skips.
				for( int i=0; i<keyArray.Length; ++i ){
					string data = keyArray[i];
					List<string> list = hash[keyArray[i]];
					int listNum = list.Count;
					for( int j=0;j<listNum;++j ){
						data += "," + list[j];
					}
					
					if( encrypt ){
						strWrite.Write( Aes.EncryptString( data ) + "\n" );
					}else{
						strWrite.Write( data + "\n" );
					}
				}
				
				strWrite.Flush();
				strWrite.Close();
				
				return true;
			}
		}
		return false;
	}
	
	public static void PrintHashFile( string path )
	{
		PrintHashFile( path, true );
	}

	/// <summary>
	/// Reads the same line format as LoadHashFile and applies the same skip rules. The surviving
	/// lines are joined and logged once under the path, and nothing is returned.
	/// </summary>
	public static void PrintHashFile( string path, bool decrypt )
	{
		FileInfo fileInfo = new FileInfo( path );
		if( fileInfo != null ){
			FileStream fileStream = fileInfo.OpenRead();
			if( fileStream != null ){
				StreamReader strRead = new StreamReader(fileStream);
				if( strRead != null ){
					string str_comp = string.Empty;
					while( strRead.Peek() != -1 ){
						string str = strRead.ReadLine();
						if( str == null || str.Length <= 0 ){
							continue;
						}
						if( decrypt ){
							str = Aes.DecryptString( str );
						}
						string[] arrayData = str.Split (',');
						if( arrayData == null || arrayData.Length < 2 ){
							continue;
						}
						
						str_comp += str + "\n";
					}
					strRead.Close();
					Debug.Log( "[" + path + "]\n" + str_comp );
				}
			}
		}
	}
	
	public static List<string> SearchFile( string path, string str )
	{
		List<string> list = new List<string> ();
		// str is used as a regular expression, not a literal. It matches anywhere in the name
		// unless anchored. Only the top level of path is searched, and the names are returned
		// without their directory.
		Regex regex = new Regex( str );
		
		//フォルダの探索
		DirectoryInfo dir = new DirectoryInfo(path);
		if( dir != null )
		{
			FileInfo[] files = dir.GetFiles();
			if (files != null)
			{
				for (int i=0;i<files.Length;++i)
				{
					FileInfo file = files[i];
					
					if( file == null ){
						continue;
					}
					
					Match match = regex.Match( file.Name );
					if( ! match.Success ){
						continue;
					}
					list.Add( file.Name );
				}
			}
		}
		return list;
	}
}
