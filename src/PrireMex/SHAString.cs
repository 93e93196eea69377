using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace PrireMex
{
	/// <summary>
	/// Summary description for SHAString.
	/// </summary>
	public class SHAString
	{
		/// <summary>
		/// Encrypt a PlainText string.
		/// </summary>
		/// <param name="plainText"></param>
		/// <returns></returns>
		public string Encrypt(string plainText) 
		{
			SHA1CryptoServiceProvider cryptoServiceProvider = new SHA1CryptoServiceProvider();
			
			byte[] data = Encoding.Unicode.GetBytes(plainText);
			byte[] result = cryptoServiceProvider.ComputeHash(data);
			// The 20-byte SHA-1 hash is decoded as UTF-16, two bytes per character, rather than
			// written out as hex.
			string encoded = Encoding.Unicode.GetString(result, 0, result.Length);
			return encoded;
		}

	} // end of class


}
