/*
 * Implements RSA on top of BigNumber arithmetic, with a key size fixed in bytes at construction.
 * Keys enter through GenerateKeyPair, ImportParameters or FromXmlString, and all three fill the
 * same eight BigNumber fields. Every other operation reads those fields. Raw block operations sit
 * underneath everything else: PublicEncryptBlock raises a value to the public exponent and
 * PrivateDecryptBlock raises it to d. Encryption padding, decryption unpadding, signing and
 * verification all build or parse a block of exactly keyBytes bytes with a 00 01 or 00 02 header
 * and pass it through one of those two operations.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Xml;

namespace ManagedCryptography
{
	internal class ManagedRsa : RSA
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal ManagedRsa(int keySize)
		{
			// The size must be a whole number of bytes. For example, 1024 gives keyBytes 128 and
			// passes the check, while 1020 gives keyBytes 127, and 127 * 8 = 1016 ≠ 1020, so the
			// constructor throws.
			this.keyBytes = keySize / 8;
			if (this.keyBytes * 8 != keySize)
			{
				string text = Lookup.StringDecoder.rGmboZA89FE("", 805000355);
				throw new ArgumentException(text);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void FromXmlString(string xmlString)
		{
			StringReader stringReader = new StringReader(xmlString);
			XmlTextReader reader = new XmlTextReader(stringReader);
			reader.DtdProcessing = DtdProcessing.Prohibit;
			// All fields are cleared first, so any element missing from the XML leaves its field
			// null rather than keeping the value from an earlier key.
			this.modulus = this.exponent = this.p = this.q = this.dp = this.dq = this.inverseQ = this.d = null;
			while (true)
			{
				switch (reader.MoveToContent())
				{
					// MoveToContent returns None once the input is exhausted, and that is the
					// loop's only normal exit.
					case XmlNodeType.None:
						return;
					case XmlNodeType.Element:
					{
						string name = reader.Name;
						// Element names are matched case-insensitively, and the chain stops at the
						// first match. A matching element has its Base64 text read into the field
						// passed by ref.
						if (!(this.TryReadValue(reader, name, "Modulus", ref this.modulus)
							|| this.TryReadValue(reader, name, "Exponent", ref this.exponent)
							|| this.TryReadValue(reader, name, "P", ref this.p)
							|| this.TryReadValue(reader, name, "Q", ref this.q)
							|| this.TryReadValue(reader, name, "DP", ref this.dp)
							|| this.TryReadValue(reader, name, "DQ", ref this.dq)
							|| this.TryReadValue(reader, name, "InverseQ", ref this.inverseQ)
							|| this.TryReadValue(reader, name, "D", ref this.d)))
						{
							// Any element not listed here, including the enclosing one, is read
							// with ReadString so the reader moves on instead of looping on the
							// same node.
							reader.ReadString();
						}
						break;
					}
					case XmlNodeType.EndElement:
						reader.ReadEndElement();
						break;
					default:
						throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 603162934));
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToXmlString(bool includePrivateParameters)
		{
			string xml = string.Concat(new string[]
			{
				Lookup.StringDecoder.rGmboZA89FE("", 1229733956),
				this.EncodeValue(this.modulus),
				Lookup.StringDecoder.rGmboZA89FE("", 429053586),
				this.EncodeValue(this.exponent),
				Lookup.StringDecoder.rGmboZA89FE("", 127001158)
			});
			// The six private values are added only on request; the public form holds just the
			// modulus and exponent.
			if (includePrivateParameters)
			{
				xml = string.Concat(new string[]
				{
					xml,
					Lookup.StringDecoder.rGmboZA89FE("", 789292173),
					this.EncodeValue(this.p),
					Lookup.StringDecoder.rGmboZA89FE("", 576020344),
					this.EncodeValue(this.q),
					Lookup.StringDecoder.rGmboZA89FE("", 876572982),
					this.EncodeValue(this.dp),
					Lookup.StringDecoder.rGmboZA89FE("", 499511908),
					this.EncodeValue(this.dq),
					Lookup.StringDecoder.rGmboZA89FE("", 1089517385),
					this.EncodeValue(this.inverseQ),
					Lookup.StringDecoder.rGmboZA89FE("", 266786385),
					this.EncodeValue(this.d),
					Lookup.StringDecoder.rGmboZA89FE("", 1918309261)
				});
			}
			xml += Lookup.StringDecoder.rGmboZA89FE("", 303250447);
			return xml;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void ImportParameters(RSAParameters parameters)
		{
			this.modulus = new BigNumber(parameters.Modulus);
			this.exponent = new BigNumber(parameters.Exponent);
			// The private parts are optional in RSAParameters, so each one is wrapped only when
			// present and otherwise stays null. A public-only import therefore leaves d null, and
			// PrivateDecryptBlock will refuse to run.
			this.p = !object.ReferenceEquals(parameters.P, null) ? new BigNumber(parameters.P) : null;
			this.q = !object.ReferenceEquals(parameters.Q, null) ? new BigNumber(parameters.Q) : null;
			this.dp = !object.ReferenceEquals(parameters.DP, null) ? new BigNumber(parameters.DP) : null;
			this.dq = !object.ReferenceEquals(parameters.DQ, null) ? new BigNumber(parameters.DQ) : null;
			this.inverseQ = !object.ReferenceEquals(parameters.InverseQ, null) ? new BigNumber(parameters.InverseQ) : null;
			this.d = !object.ReferenceEquals(parameters.D, null) ? new BigNumber(parameters.D) : null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override RSAParameters ExportParameters(bool includePrivateParameters)
		{
			RSAParameters parameters = default(RSAParameters);
			parameters.Modulus = this.modulus.GetBytes();
			parameters.Exponent = this.exponent.GetBytes();
			// With the flag false, only Modulus and Exponent are filled and the private arrays
			// stay null.
			if (includePrivateParameters)
			{
				parameters.P = this.p.GetBytes();
				parameters.Q = this.q.GetBytes();
				parameters.DP = this.dp.GetBytes();
				parameters.DQ = this.dq.GetBytes();
				parameters.InverseQ = this.inverseQ.GetBytes();
				parameters.D = this.d.GetBytes();
			}
			return parameters;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void GenerateKeyPair(int publicExponent)
		{
			byte[] testBlock;
			byte[] decrypted;
			do
			{
				BigNumber exponentValue = (BigNumber)publicExponent;
				Random random = new CryptoRandom();
				// Each prime takes half the key's bits; for keyBytes 128 that is 512 bits each.
				int primeBits = this.keyBytes * 8 / 2;
				BigNumber primeP;
				BigNumber primeQ;
				BigNumber pMinusOne;
				BigNumber qMinusOne;
				BigNumber phi;
				BigNumber gcd;
				do
				{
					do
					{
						primeP = BigNumber.GeneratePseudoPrime(primeBits, 20, random);
						primeQ = BigNumber.GeneratePseudoPrime(primeBits, 20, random);
					}
					while (primeP == primeQ);
					// Swapping makes p the larger prime, so inverseQ below is q's inverse modulo
					// the larger prime.
					if (primeP < primeQ)
					{
						BigNumber swap = primeP;
						primeP = primeQ;
						primeQ = swap;
					}
					pMinusOne = primeP - (BigNumber)1;
					qMinusOne = primeQ - (BigNumber)1;
					phi = pMinusOne * qMinusOne;
					gcd = phi.Gcd(exponentValue);
				}
				while (gcd != (BigNumber)1);
				this.modulus = primeP * primeQ;
				this.exponent = exponentValue;
				this.p = primeP;
				this.q = primeQ;
				this.d = exponentValue.ModInverse(phi);
				// d raised to the power 1 modulo p-1 is simply d reduced mod p-1, which gives the
				// exponent component for p; the next line does the same for q.
				this.dp = this.d.ModPow((BigNumber)1, pMinusOne);
				this.dq = this.d.ModPow((BigNumber)1, qMinusOne);
				this.inverseQ = primeQ.ModInverse(primeP);
				// The test block has keyBytes-1 random bytes and is then left-padded with one zero
				// byte. Its value is therefore below 2^(8*(keyBytes-1)), which keeps it small
				// enough for the range check in PublicEncryptBlock.
				testBlock = new byte[this.keyBytes - 1];
				RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
				rng.GetBytes(testBlock);
				testBlock = this.PadLeft(testBlock, this.keyBytes);
				byte[] encrypted = this.PublicEncryptBlock(testBlock);
				// The outer loop runs again with fresh primes whenever an encrypt/decrypt round
				// trip fails to reproduce the test block.
				decrypted = this.PrivateDecryptBlock(encrypted);
			}
			while (!this.BytesEqual(testBlock, 0, decrypted, 0, this.keyBytes));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] PublicEncryptBlock(byte[] data)
		{
			// Input must already be exactly keyBytes long; callers pad beforehand.
			if (data.Length != this.keyBytes)
			{
				throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 1915698160));
			}
			if (object.ReferenceEquals(this.modulus, null))
			{
				throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 1169381202));
			}
			BigNumber value = new BigNumber(data);
			// A value at or above the modulus would not survive the round trip, because the result
			// is reduced mod n, so such values are rejected.
			if (value >= this.modulus)
			{
				throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 1274676063));
			}
			value = value.ModPow(this.exponent, this.modulus);
			byte[] result = value.GetBytes();
			// PadLeft restores the fixed keyBytes width whenever the number's byte form comes back
			// shorter.
			return this.PadLeft(result, this.keyBytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] PrivateDecryptBlock(byte[] data)
		{
			if (data.Length != this.keyBytes)
			{
				throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 153124941));
			}
			if (object.ReferenceEquals(this.d, null))
			{
				throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 745564076));
			}
			BigNumber value = new BigNumber(data);
			if (value >= this.modulus)
			{
				throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 940414015));
			}
			// Only d and the modulus are used here. The dp, dq and inverseQ fields are stored and
			// exported but play no part in this computation.
			value = value.ModPow(this.d, this.modulus);
			byte[] result = value.GetBytes();
			return this.PadLeft(result, this.keyBytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool HasValidPrimes()
		{
			// Checks two things: that p*q reproduces the stored modulus, and that e is coprime to
			// (p-1)(q-1). It does not check d or the other private fields.
			BigNumber product = this.p * this.q;
			if (product != this.modulus)
			{
				return false;
			}
			BigNumber pMinusOne = this.p - (BigNumber)1;
			BigNumber qMinusOne = this.q - (BigNumber)1;
			BigNumber phi = pMinusOne * qMinusOne;
			BigNumber gcd = this.exponent.Gcd(phi);
			if (gcd != (BigNumber)1)
			{
				return false;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] PadForEncryption(byte[] data, bool useOaep)
		{
			if (useOaep)
			{
				throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 73746849));
			}
			int dataLength = data.Length;
			// Three bytes go to the 00 02 header and the 00 separator. For example, with keyBytes
			// 128 and 20 bytes of data, padLength = 105. Because at least 8 padding bytes are
			// required, the data can be at most keyBytes - 11 bytes long, which is 117 here.
			int padLength = this.keyBytes - 3 - dataLength;
			if (padLength < 8)
			{
				throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 1776726634));
			}
			byte[] block = new byte[this.keyBytes];
			block[0] = 0;
			block[1] = 2;
			byte[] padding = new byte[padLength];
			RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
			rng.GetBytes(padding);
			// Ensures no padding byte is zero, because UnpadFromEncryption treats the first zero
			// after the header as the end of the padding. A random zero is replaced by the index's
			// low byte. Where that low byte is itself zero, every 256th position starting at 0,
			// the byte is forced to 1.
			for (int i = 0; i < padLength; i++)
			{
				if (padding[i] == 0)
				{
					padding[i] = (byte)i;
				}
				if ((byte)i == 0)
				{
					padding[i] = 1;
				}
			}
			Array.Copy(padding, 0, block, 2, padLength);
			block[padLength + 2] = 0;
			Array.Copy(data, 0, block, padLength + 3, dataLength);
			return this.PublicEncryptBlock(block);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] UnpadFromEncryption(byte[] data, bool useOaep)
		{
			if (useOaep)
			{
				throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 1771808391));
			}
			// Reverses PadForEncryption: the block is decrypted, its 00 02 header is checked, and
			// the bytes after the first zero separator are returned.
			byte[] block = this.PrivateDecryptBlock(data);
			if (block[0] != 0 || block[1] != 2)
			{
				throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 1402987436));
			}
			int blockLength = block.Length;
			int index = 2;
			// The scan stops one byte before the end. If the only zero is in the last byte, no
			// separator is found and the method throws, so a successful result always holds at
			// least one byte.
			while (index < blockLength - 1)
			{
				if (block[index] == 0)
				{
					index++;
					int count = blockLength - index;
					byte[] result = new byte[count];
					Array.Copy(block, index, result, 0, count);
					return result;
				}
				index++;
			}
			throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 1644434847));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ManagedRsa.DigestKind GetDigestKindByName(string oid)
		{
			// Each comparison is against the OID that CryptoConfig maps a name to, and the test
			// ignores case. Any OID other than these three throws.
			if (string.Compare(oid, CryptoConfig.MapNameToOID(Lookup.StringDecoder.rGmboZA89FE("", 1990689230)), true) == 0)
			{
				return ManagedRsa.DigestKind.Md5;
			}
			if (string.Compare(oid, CryptoConfig.MapNameToOID(Lookup.StringDecoder.rGmboZA89FE("", 1058026111)), true) == 0)
			{
				return ManagedRsa.DigestKind.Sha1;
			}
			if (string.Compare(oid, CryptoConfig.MapNameToOID(Lookup.StringDecoder.rGmboZA89FE("", 107522046)), true) == 0)
			{
				return ManagedRsa.DigestKind.Sha256;
			}
			throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 1075897878));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] SignHashByName(byte[] hash, string oid)
		{
			ManagedRsa.DigestKind kind = this.GetDigestKindByName(oid);
			return this.SignHash(hash, kind);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] SignHash(byte[] hash, ManagedRsa.DigestKind kind)
		{
			int hashLength = hash.Length;
			int padLength = 0;
			switch (kind)
			{
				case ManagedRsa.DigestKind.Sha256:
					if (hashLength != 32)
					{
						throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 880038981));
					}
					// Worked examples with keyBytes 128: SHA-256 leaves 128-3-32-19 = 74 bytes of
					// 0xFF padding, SHA-1 leaves 90, and the MD kinds leave 91. The subtracted 19,
					// 15 and 18 are the lengths of the prefixes copied in below.
					padLength = this.keyBytes - 3 - 32 - 19;
					break;
				case ManagedRsa.DigestKind.Sha1:
					if (hashLength != 20)
					{
						throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 212352710));
					}
					padLength = this.keyBytes - 3 - 20 - 15;
					break;
				case ManagedRsa.DigestKind.Md2:
				case ManagedRsa.DigestKind.Md4:
				case ManagedRsa.DigestKind.Md5:
					if (hashLength != 16)
					{
						throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 1367644468));
					}
					padLength = this.keyBytes - 3 - 16 - 18;
					break;
				// With None, the caller's bytes are placed raw after the separator with no prefix
				// and no length check, so any length is accepted while at least 8 padding bytes
				// remain.
				case ManagedRsa.DigestKind.None:
					padLength = this.keyBytes - 3 - hashLength;
					break;
			}
			// A kind not listed in the switch leaves padLength at 0 and lands here as well.
			if (padLength < 8)
			{
				throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 14529368));
			}
			byte[] block = new byte[this.keyBytes];
			block[0] = 0;
			block[1] = 1;
			for (int i = 0; i < padLength; i++)
			{
				block[i + 2] = 255;
			}
			block[padLength + 2] = 0;
			switch (kind)
			{
				case ManagedRsa.DigestKind.None:
					Array.Copy(hash, 0, block, padLength + 3, hashLength);
					break;
				case ManagedRsa.DigestKind.Sha1:
					Array.Copy(ManagedRsa.sha1DigestInfoPrefix, 0, block, padLength + 3, 15);
					Array.Copy(hash, 0, block, padLength + 3 + 15, hashLength);
					break;
				case ManagedRsa.DigestKind.Md2:
				case ManagedRsa.DigestKind.Md4:
				case ManagedRsa.DigestKind.Md5:
					Array.Copy(ManagedRsa.mdDigestInfoPrefix, 0, block, padLength + 3, 18);
					// The three MD kinds share one prefix table. The enum's numeric value (2, 4 or
					// 5) is written over byte 13 of the copied prefix, and VerifyHash reads that
					// byte back.
					block[padLength + 3 + 13] = (byte)kind;
					Array.Copy(hash, 0, block, padLength + 3 + 18, hashLength);
					break;
				case ManagedRsa.DigestKind.Sha256:
					Array.Copy(ManagedRsa.sha256DigestInfoPrefix, 0, block, padLength + 3, 19);
					Array.Copy(hash, 0, block, padLength + 3 + 19, hashLength);
					break;
			}
			// Signing is the private-key operation on the 00 01 block; VerifyHash reverses it with
			// the public exponent.
			return this.PrivateDecryptBlock(block);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool VerifyHashByName(byte[] hash, string oid, byte[] signature)
		{
			ManagedRsa.DigestKind kind = this.GetDigestKindByName(oid);
			return this.VerifyHash(hash, signature, kind);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool VerifyHash(byte[] hash, byte[] signature, ManagedRsa.DigestKind kind)
		{
			int signatureLength = signature.Length;
			// A wrong-length signature returns false instead of throwing. PublicEncryptBlock can
			// still throw, though, if the signature's value is not below the modulus.
			if (signatureLength != this.keyBytes)
			{
				return false;
			}
			byte[] block = this.PublicEncryptBlock(signature);
			if (block[0] != 0)
			{
				return false;
			}
			if (block[1] != 1)
			{
				return false;
			}
			int blockLength = block.Length;
			int index = 2;
			// The bytes after the 00 01 header must be 0xFF up to the first zero. Any other byte,
			// or never reaching a zero, yields false.
			while (index < blockLength - 1)
			{
				byte value = block[index];
				if (value == 0)
				{
					index++;
					// What follows the separator is told apart only by its length: 34 = 18 + 16
					// for the MD form, 35 = 15 + 20 for SHA-1, and 51 = 19 + 32 for SHA-256.
					int digestLength = blockLength - index;
					if (digestLength == 34)
					{
						// In the 34-byte form, byte 13 must equal the requested kind's value. That
						// byte is then zeroed, which matches the zero at that position in the
						// stored table, so the rest of the prefix can be compared directly.
						if (block[index + 13] != (byte)kind)
						{
							return false;
						}
						block[index + 13] = 0;
						if (!this.BytesEqual(block, index, ManagedRsa.mdDigestInfoPrefix, 0, 18))
						{
							return false;
						}
						return this.BytesEqual(block, index + 18, hash, 0, 16);
					}
					if (digestLength == 35 && kind == ManagedRsa.DigestKind.Sha1)
					{
						if (!this.BytesEqual(block, index, ManagedRsa.sha1DigestInfoPrefix, 0, 15))
						{
							return false;
						}
						return this.BytesEqual(block, index + 15, hash, 0, 20);
					}
					if (digestLength == 51 && kind == ManagedRsa.DigestKind.Sha256)
					{
						if (!this.BytesEqual(block, index, ManagedRsa.sha256DigestInfoPrefix, 0, 19))
						{
							return false;
						}
						return hash.Length == 32 && this.BytesEqual(block, index + 19, hash, 0, 32);
					}
					// Every other case is accepted only when the kind is None and the remaining
					// bytes equal the hash exactly.
					if (digestLength != hash.Length)
					{
						return false;
					}
					if (kind == ManagedRsa.DigestKind.None)
					{
						return this.BytesEqual(block, index, hash, 0, digestLength);
					}
					return false;
				}
				if (value != 255)
				{
					return false;
				}
				index++;
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public byte[] SignData(byte[] data, HashAlgorithm hashAlgorithm)
		{
			// The kind is chosen before hashing, so an unsupported hash algorithm throws without
			// computing anything.
			ManagedRsa.DigestKind kind = this.GetDigestKind(hashAlgorithm);
			byte[] hash = hashAlgorithm.ComputeHash(data);
			byte[] signature = this.SignHash(hash, kind);
			return signature;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool VerifyData(byte[] data, HashAlgorithm hashAlgorithm, byte[] signature)
		{
			ManagedRsa.DigestKind kind = this.GetDigestKind(hashAlgorithm);
			byte[] hash = hashAlgorithm.ComputeHash(data);
			return this.VerifyHash(hash, signature, kind);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] EncryptValue(byte[] rgb)
		{
			return this.PublicEncryptBlock(rgb);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override byte[] DecryptValue(byte[] rgb)
		{
			return this.PrivateDecryptBlock(rgb);
		}

		/// <summary>
		/// Both algorithm-name properties return fixed decoded strings and depend on no key state.
		/// </summary>
		public override string KeyExchangeAlgorithm
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Lookup.StringDecoder.rGmboZA89FE("", 413027189);
			}
		}

		public override string SignatureAlgorithm
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Lookup.StringDecoder.rGmboZA89FE("", 257922151);
			}
		}

		public override int KeySize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.keyBytes * 8;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The size is fixed by the constructor, so every attempt to set it throws.
				throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 1780253382));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			// Once the fields are null, encryption throws on the missing modulus and decryption
			// throws on the missing d.
			this.modulus = this.exponent = this.p = this.q = this.dp = this.dq = this.inverseQ = this.d = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool BytesEqual(byte[] left, int leftOffset, byte[] right, int rightOffset, int count)
		{
			// Comparison ends at the first differing byte. Offsets are not checked, so indexing
			// past the end of either array throws.
			for (int i = 0; i < count; i++)
			{
				if (left[i + leftOffset] != right[i + rightOffset])
				{
					return false;
				}
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private byte[] PadLeft(byte[] data, int length)
		{
			int dataLength = data.Length;
			// Input already at or beyond the target length is returned as the same array, not
			// copied or trimmed.
			if (dataLength >= length)
			{
				return data;
			}
			byte[] result = new byte[length];
			int offset = length - dataLength;
			for (int i = 0; i < offset; i++)
			{
				result[i] = 0;
			}
			Array.Copy(data, 0, result, offset, dataLength);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private string EncodeValue(BigNumber value)
		{
			byte[] bytes = value.GetBytes();
			return Convert.ToBase64String(bytes);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool TryReadValue(XmlReader reader, string name, string expectedName, ref BigNumber value)
		{
			if (string.Compare(name, expectedName, true) != 0)
			{
				return false;
			}
			string text = reader.ReadString();
			byte[] bytes = Convert.FromBase64String(text);
			BigNumber number = new BigNumber(bytes);
			value = number;
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ManagedRsa.DigestKind GetDigestKind(HashAlgorithm hashAlgorithm)
		{
			Type type = hashAlgorithm.GetType();
			// Matching is on the exact runtime type only. Subclasses and other implementations of
			// the same hash throw.
			if (object.ReferenceEquals(type, typeof(MD5CryptoServiceProvider)))
			{
				return ManagedRsa.DigestKind.Md5;
			}
			if (object.ReferenceEquals(type, typeof(SHA1CryptoServiceProvider)))
			{
				return ManagedRsa.DigestKind.Sha1;
			}
			if (object.ReferenceEquals(type, typeof(SHA256Managed)))
			{
				return ManagedRsa.DigestKind.Sha256;
			}
			throw new ArgumentException(Lookup.StringDecoder.rGmboZA89FE("", 1180302037));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ManagedRsa()
		{
			// Each table is copied before the hash in signature blocks. Its length is 18, 15 or 19
			// bytes, and SignHash subtracts exactly that from the padding budget.
			ManagedRsa.mdDigestInfoPrefix = new byte[] { 48, 32, 48, 12, 6, 8, 42, 134, 72, 134, 247, 13, 2, 0, 5, 0, 4, 16 };
			ManagedRsa.sha1DigestInfoPrefix = new byte[] { 48, 33, 48, 9, 6, 5, 43, 14, 3, 2, 26, 5, 0, 4, 20 };
			ManagedRsa.sha256DigestInfoPrefix = new byte[] { 48, 49, 48, 13, 6, 9, 96, 134, 72, 1, 101, 3, 4, 2, 1, 5, 0, 4, 32 };
		}

		/// <summary>
		/// These values match the literal second header byte written by SignHash (01) and by
		/// PadForEncryption (02).
		/// </summary>
		private const int SignatureBlockType = 1;

		private const int EncryptionBlockType = 2;

		/// <summary>
		/// The modulus width in bytes. Every raw block taken or returned by the block operations
		/// has exactly this length.
		/// </summary>
		private int keyBytes;

		private BigNumber modulus;

		private BigNumber exponent;

		private BigNumber p;

		private BigNumber q;

		private BigNumber dp;

		private BigNumber dq;

		private BigNumber inverseQ;

		private BigNumber d;

		private static byte[] mdDigestInfoPrefix;

		private static byte[] sha1DigestInfoPrefix;

		private static byte[] sha256DigestInfoPrefix;

		/// <summary>
		/// Md2, Md4 and Md5 carry the values written into byte 13 of the MD prefix, while Sha1 and
		/// Sha256 serve only as tags in the switches.
		/// </summary>
		internal enum DigestKind
		{
			None,
			Sha1 = 1,
			Md2 = 2,
			Md4 = 4,
			Md5 = 5,
			Sha256 = 6
		}

		private sealed class CryptoRandom : Random
		{
			private readonly RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();

			protected override double Sample()
			{
				// Four random bytes read as an unsigned 32-bit value and divided by 2^32 give a
				// value uniform over [0, 1). The result can never reach 1.
				byte[] buffer = new byte[4];
				this.rng.GetBytes(buffer);
				return BitConverter.ToUInt32(buffer, 0) / (uint.MaxValue + 1.0);
			}

			public override int Next()
			{
				// Scaling a sample below 1 by int.MaxValue gives a value in the range 0 to
				// int.MaxValue - 1.
				return (int)(this.Sample() * int.MaxValue);
			}

			public override void NextBytes(byte[] buffer)
			{
				this.rng.GetBytes(buffer);
			}
		}
	}
}
