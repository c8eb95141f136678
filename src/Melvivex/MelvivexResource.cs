/*
 * Static front end over the shared Resource.Manager and ControlImage.Manager instances. Initialize
 * initializes the resource manager from a path and then runs the string setup, stopping with false
 * at the first step that fails. The form and control methods pass image keys straight on to the
 * control-image manager. The two loaders read a UTF-8 file of tab-separated lines and print C#
 * setup statements to the console. The string loader also adds its pairs to the same Resources
 * collection the resource manager holds.
 */
using System;
using System.IO;

namespace Melvivex
{
	public static class MelvivexResource
	{
		#region Method...
		/// <summary>
		/// 初期化用
		/// </summary>
		/// <param name="path">リソース・ファイルのパス</param>
		/// <returns>true=成功/false失敗</returns>
		public static bool Initialize(string path)
		{
			// The manager is initialized first because LoadStrings, by its own comment, needs it
			// to have run.
			if (!Resource.Manager.Instance.Initialize(path))
			{
				return false;
			}
			if (!LoadStrings())
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// 指定のForm内のコントロールへ画像リソースを設定する対象へ追加
		/// </summary>
		/// <param name="frm">Form</param>
		public static void AddForm(System.Windows.Forms.Form frm)
		{
			ControlImage.Manager.Instance.AddFormControls(frm);
		}
		
		/// <summary>
		/// フォーム上のコントロールへ画像リソースのKeyを設定
		/// </summary>
		/// <param name="frm">Form</param>
		/// <param name="ctrl">対象コントロール</param>
		/// <param name="image_key">キー名（"_k_0001"など）</param>
		public static void SetControlImageKey(System.Windows.Forms.Form frm, System.Windows.Forms.Control ctrl, string image_key)
		{
			ControlImage.Manager.Instance.SetControlImageKey(frm, ctrl, image_key);
		}
		
		/// <summary>
		/// フォーム上のコントロールへ画像リソースのKeyを設定
		/// </summary>
		/// <param name="frm">Form</param>
		/// <param name="ctrl">対象コントロール</param>
		/// <param name="sub_key">サブキー名（"Normal","Fore","Disable","Back","Active","OnMouse"など）</param>
		/// <param name="image_key">キー名（"_k_0001"など）</param>
		public static void SetControlImageSubKey(System.Windows.Forms.Form frm, System.Windows.Forms.Control ctrl, string sub_key, string image_key)
		{
			ControlImage.Manager.Instance.SetControlImageSubKey(frm, ctrl, sub_key, image_key);
		}
		
		/// <summary>
		/// 文字列リソースを追加
		/// </summary>
		/// <param name="key">キー名（"_s_label1_text"など）</param>
		/// <param name="val">文字列</param>
		public static void AddString(string key, string val)
		{
			// Existing keys are left alone, so the first value stored for a key wins, and a repeat
			// is skipped rather than throwing from Add.
			if (!Resource.Manager.Instance.Resources.ContainsKey(key))
			{
				Resource.Manager.Instance.Resources.Add(key, val);
			}
		}
		
		/// <summary>
		/// Imageリソース用のデータファイルを解析して実コンソールへ出力
		/// </summary>
		/// <param name="path">Imageリソース用のデータファイルのパス</param>
		/// <returns>true=成功/false失敗</returns>
		public static bool LoadForImage(string path)
		{
			//ファイル存在チェック
			if (!File.Exists(path))
			{
				//メッセージを出力し無視して戻る
				Console.WriteLine("Imageリソースのファイルがありませんでした path={0}", path);
				// A missing file is not treated as an error: it is reported and true is returned.
				return true;
			}

			string text_buffer = string.Empty;
			using (StreamReader stream = new StreamReader(path, System.Text.Encoding.UTF8))
			{
				text_buffer = stream.ReadToEnd();
				stream.Close();
			}
			//改行で分割しそれぞれのImage設定を情報から組む
			//データの設定は"コントロール名"\t"キー名"
			//または"ControlName.PropertyName.SubKeyName"\t"キー名"
			string[] temps = text_buffer.Split('\n');
			Console.WriteLine("Images --->");
			foreach(string temp in temps)
			{
				//final付きの改行コードは除去する
				string name = temp.Replace("\r","").Replace("\n","");
				//データ変数
				string image = string.Empty;
				string key = string.Empty;
				//タブで分割
				string[] element = name.Split('\t');
				// A line without a tab, or with an empty first or second field, leaves image or
				// key empty and is skipped. Columns after the second are ignored.
				if (element.Length > 0)
				{
					image = element[0];
				}
				if (element.Length > 1)
				{
					key = element[1];
				}
				//文字列の書式の一致チェック
				if (image != string.Empty && key != string.Empty)
				{
					//Imageの設定文をコンソールに出力
					string[] works = image.Split('.');
					// The control name is split on dots, and only one or three parts produce
					// output. For example, "button1\t_k_0001" prints SetControlImageKey(this,
					// button1, "_k_0001"); and button1.Image = MelvivexResource.GetImage(this,
					// button1);.
					switch (works.Length)
					{
					case 0:
						Console.WriteLine(string.Format("MelvivexResource.SetControlImageKey({0}, null, \"{1}\");", image, key));
						Console.WriteLine(string.Format("{0}.Image = MelvivexResource.GetImage(this, null);", image));
						break;
					case 1:
						Console.WriteLine(string.Format("MelvivexResource.SetControlImageKey(this, {0}, \"{1}\");", image, key));
						Console.WriteLine(string.Format("{0}.Image = MelvivexResource.GetImage(this, {0});", image));
						break;
					// For "a.b.Normal\t_k_0002" this prints SetControlImageSubKey(this, a, b,
					// "Normal", "_k_0002"); plus a.b.Normal = MelvivexResource.GetImage(this, b,
					// "Normal");. Two parts, or more than three, print nothing.
					case 3:
						Console.WriteLine(string.Format("MelvivexResource.SetControlImageSubKey(this, {0}, {1}, \"{2}\", \"{3}\");", works[0], works[1], works[2], key));
						Console.WriteLine(string.Format("{0}.{1}.{2} = MelvivexResource.GetImage(this, {1}, \"{2}\");", works[0], works[1], works[2]));
						break;
					}
				}
			}
			Console.WriteLine("---> Images");
			return true;
		}
		
		/// <summary>
		/// stringリソース用のデータファイルを解析して実コンソールへ出力
		/// </summary>
		/// <param name="path">stringリソース用のデータファイルのパス</param>
		/// <returns>true=成功/false失敗</returns>
		public static bool LoadForString(string path)
		{
			//ファイル存在チェック
			if (!File.Exists(path))
			{
				//メッセージを出力し無視して戻る
				Console.WriteLine("stringリソースのファイルがありませんでした path={0}", path);
				return true;
			}
			
			string text_buffer = string.Empty;
			using (StreamReader stream = new StreamReader(path, System.Text.Encoding.UTF8))
			{
				text_buffer = stream.ReadToEnd();
				stream.Close();
			}
			//改行で分割し
			//データの設定は"キー名"\t"文字列"
			string[] elements = text_buffer.Split('\n');
			foreach (string temp in elements)
			{
				//final付きの改行コードは除去する
				string name = temp.Replace("\r","").Replace("\n","");
				//データ変数
				string key = string.Empty;
				string val = string.Empty;
				//タブで分割
				string[] element = name.Split('\t');
				if (element.Length > 0)
				{
					key = element[0];
				}
				if (element.Length > 1)
				{
					val = element[1];
				}
				//文字列の書式の一致チェック
				if (key != string.Empty && val != string.Empty)
				{
					//一旦、指定のファイルの文字列リソースを追加
					AddString(key, val);
				}
			}
			//文字列リソースの設定文をコンソールに出力
			Console.WriteLine("---");
			const string PRIMITIVE_STRING = "system.string";
			// Every string-typed entry in Resources is printed, including ones added before this
			// call, not only those read from this file.
			foreach (string key in Resource.Manager.Instance.Resources.Keys)
			{
				// Matching on the lowercased type name "system.string" skips entries whose values
				// are not strings.
				if (Resource.Manager.Instance.Resources[key].GetType().ToString().ToLower() == PRIMITIVE_STRING)
				{
					Console.WriteLine(string.Format("MelvivexResource.AddString(\"{0}\",\"{1}\");", key, (string)Resource.Manager.Instance.Resources[key]));
				}
			}
			Console.WriteLine("---");
			return true;
		}
		
		/// <summary>
		/// アプリケーションストリングをリソース化する
		/// 先ずResource.Manager.Instance.Initialize実行してからでないとダメ！
		/// </summary>
		/// <returns>true=成功/false失敗</returns>
		public static bool LoadStrings()
		{
			// Returns true with no work, so Initialize's result rests on the resource manager
			// alone.
			return true;
		}
		#endregion
	}
}
