/*
 * Describes an HTTP/1.1 request by method, URL, header text and body. Data turns the request into
 * bytes wrapped in a CommonData. HttpDataItem is a name, value and comment row with its own column
 * captions.
 */
using System;

namespace PrireMex.Data
{
	public class HttpDataItem : BaseData
	{
		public string Name;
		public string Value;

		public override BaseData Copy()
		{
			return new HttpDataItem(){Comments = Comments,
										Name = Name,
										Value = Value};
		}

		public override string[] GetItemStrings()
		{
			return new string[]{Name,Value,Comments};
		}


		public static string[] GetHeaderStrings()
		{
			// Three captions fill a four-slot array, so the fourth entry stays null.
			string[] strs = new string[4];
			strs[0] = "Name";
			strs[1] = "Default Content";
			strs[2] = "Comments";
			return strs;
			
		}

	}
	public class HttpControlData : BaseData
	{
		/// <summary>
		/// An empty Url is sent as /. Header is followed by one CRLF, so several header lines must
		/// be joined by CRLF inside it. Content-Length counts UTF-8 bytes, not characters: héllo
		/// gives 6. With no body the request ends after the blank line, as in GET / HTTP/1.1 then
		/// two CRLFs; with a body, a CRLF that the length does not count follows it.
		/// </summary>
		public CommonData Data
		{
			get
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				if(Url!=string.Empty)
				{
					sb.AppendFormat("{0} {1} {2}",Method,Url,"HTTP/1.1");
				}
				else
				{
					sb.AppendFormat("{0} {1} {2}",Method,"/","HTTP/1.1");
				}
				sb.Append("\r\n");

				if(Header!=string.Empty)
				{
					sb.Append(Header);
					sb.Append("\r\n");
				}

				//add the length
				if(Content!=string.Empty)
				{
					int count = System.Text.Encoding.UTF8.GetByteCount(Content);
					sb.AppendFormat("Content-Length: {0}\r\n",count);
					sb.Append("\r\n");
					sb.Append(Content);
					sb.Append("\r\n");
				}
				else
				{
					sb.Append("\r\n");
				}
				string str = sb.ToString();
				return new CommonData(){Content = HelpFunction.ConvertStringToBytes(str,"\r\n")};

			}
		}
		public bool AddToList = false;
		public bool SendOnChange = false;
		public int Rate = 1;

		public string Method = "GET";
		public string Url = "";
		public string Header = "";
		public string Content = "";
		protected CommonData mCommonData = new CommonData();

		public HttpControlData()
		{
			CreateDefaultHttpData();
		}


		public void CreateDefaultHttpData()
		{
		}

		public override string[] GetItemStrings()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Only the four request fields are copied; in the copy, AddToList, SendOnChange and Rate
		/// keep their defaults.
		/// </summary>
		public override BaseData Copy()
		{
			return new HttpControlData(){Url = Url,
										  Method = Method,
										  Header = Header,
										  Content = Content};
		}
	}
}
