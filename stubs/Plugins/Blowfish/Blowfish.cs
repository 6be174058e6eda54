// Stand-in for the Blowfish cipher class the framework shipped with: hands on to BouncyCastle.
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

/// <summary>
/// Blowfish in CBC mode with PKCS7 padding. The 8-byte IV is the caller's; when none is set,
/// encryption picks a random one and leaves it in IV, where decryption must find it again.
/// </summary>
public class Blowfish
{
	readonly byte[] key;

	public byte[] IV;

	public Blowfish(byte[] key)
	{
		this.key = key;
	}

	public byte[] Encrypt_CBC(byte[] data)
	{
		if (IV == null) IV = RandomNumberGenerator.GetBytes(8);
		return Run(true, data);
	}

	public byte[] Decrypt_CBC(byte[] data)
	{
		return Run(false, data);
	}

	byte[] Run(bool encrypt, byte[] data)
	{
		PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new BlowfishEngine()), new Pkcs7Padding());
		cipher.Init(encrypt, new ParametersWithIV(new KeyParameter(key), IV));
		return cipher.DoFinal(data);
	}
}
