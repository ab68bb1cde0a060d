using System.IO;
using System.Security.Cryptography;

namespace RoundSlicer.App
{
	/// <summary>
	/// Decrypts data whose IV stands at its head, followed by the encrypted bytes.
	/// </summary>
	public class Encryptor
	{
		public SymmetricAlgorithm Algorithm { get; set; }

		public void Decrypt(Stream output, Stream input)
		{
			// The IV takes one block, so BlockSize bits over 8 gives its length: a 128-bit block
			// reads 16 bytes.
			var iv = new byte[Algorithm.BlockSize / 8];
			input.Read(iv, 0, iv.Length);
			Algorithm.IV = iv;

			using (var decryptor = Algorithm.CreateDecryptor())
			using (var cryptoStream = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
			{
				cryptoStream.CopyTo(output);
			}
		}
	}
}
