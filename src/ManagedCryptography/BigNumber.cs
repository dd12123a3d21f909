using System;
using System.Numerics;

namespace ManagedCryptography
{
	// The unsigned big integer ManagedRsa computes with (big-endian bytes, as RSAParameters hold them),
	// handing the arithmetic on to System.Numerics.BigInteger.
	internal sealed class BigNumber
	{
		private readonly BigInteger value;

		private BigNumber(BigInteger value)
		{
			this.value = value;
		}

		public BigNumber(byte[] bigEndian)
		{
			byte[] little = new byte[bigEndian.Length + 1];
			for (int i = 0; i < bigEndian.Length; i++)
			{
				little[i] = bigEndian[bigEndian.Length - 1 - i];
			}
			this.value = new BigInteger(little);
		}

		public byte[] GetBytes()
		{
			byte[] little = this.value.ToByteArray();
			int length = little.Length;
			while (length > 1 && little[length - 1] == 0)
			{
				length--;
			}
			byte[] bigEndian = new byte[length];
			for (int i = 0; i < length; i++)
			{
				bigEndian[i] = little[length - 1 - i];
			}
			return bigEndian;
		}

		public BigNumber Gcd(BigNumber other)
		{
			return new BigNumber(BigInteger.GreatestCommonDivisor(this.value, other.value));
		}

		public BigNumber ModPow(BigNumber exponent, BigNumber modulus)
		{
			return new BigNumber(BigInteger.ModPow(this.value, exponent.value, modulus.value));
		}

		public BigNumber ModInverse(BigNumber modulus)
		{
			BigInteger r0 = modulus.value, r1 = this.value % modulus.value, t0 = 0, t1 = 1;
			while (r1 != 0)
			{
				BigInteger quotient = r0 / r1;
				BigInteger r = r0 - quotient * r1; r0 = r1; r1 = r;
				BigInteger t = t0 - quotient * t1; t0 = t1; t1 = t;
			}
			if (r0 != 1)
			{
				throw new ArithmeticException("No inverse.");
			}
			return new BigNumber(t0 < 0 ? t0 + modulus.value : t0);
		}

		public static BigNumber GeneratePseudoPrime(int bits, int confidence, Random random)
		{
			byte[] bytes = new byte[(bits + 7) / 8];
			while (true)
			{
				random.NextBytes(bytes);
				BigNumber candidate = new BigNumber(bytes);
				BigInteger n = candidate.value | (BigInteger.One << (bits - 1)) | BigInteger.One;
				n &= (BigInteger.One << bits) - 1;
				if (IsProbablePrime(n, confidence, random))
				{
					return new BigNumber(n);
				}
			}
		}

		// Miller-Rabin with the given number of random bases.
		private static bool IsProbablePrime(BigInteger n, int rounds, Random random)
		{
			if (n < 4)
			{
				return n == 2 || n == 3;
			}
			BigInteger d = n - 1;
			int s = 0;
			while (d.IsEven)
			{
				d >>= 1;
				s++;
			}
			byte[] bytes = n.ToByteArray();
			for (int round = 0; round < rounds; round++)
			{
				random.NextBytes(bytes);
				bytes[bytes.Length - 1] &= 0x7f;
				BigInteger a = new BigInteger(bytes) % (n - 3) + 2;
				BigInteger x = BigInteger.ModPow(a, d, n);
				if (x == 1 || x == n - 1)
				{
					continue;
				}
				bool composite = true;
				for (int i = 1; i < s && composite; i++)
				{
					x = BigInteger.ModPow(x, 2, n);
					composite = x != n - 1;
				}
				if (composite)
				{
					return false;
				}
			}
			return true;
		}

		public static explicit operator BigNumber(int value)
		{
			return new BigNumber(new BigInteger(value));
		}

		public static BigNumber operator *(BigNumber a, BigNumber b)
		{
			return new BigNumber(a.value * b.value);
		}

		public static BigNumber operator -(BigNumber a, BigNumber b)
		{
			return new BigNumber(a.value - b.value);
		}

		public static bool operator <(BigNumber a, BigNumber b)
		{
			return a.value < b.value;
		}

		public static bool operator >(BigNumber a, BigNumber b)
		{
			return a.value > b.value;
		}

		public static bool operator >=(BigNumber a, BigNumber b)
		{
			return a.value >= b.value;
		}

		public static bool operator <=(BigNumber a, BigNumber b)
		{
			return a.value <= b.value;
		}

		public static bool operator ==(BigNumber a, BigNumber b)
		{
			return object.ReferenceEquals(a, null) ? object.ReferenceEquals(b, null) : a.Equals(b);
		}

		public static bool operator !=(BigNumber a, BigNumber b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			BigNumber other = obj as BigNumber;
			return !object.ReferenceEquals(other, null) && other.value == this.value;
		}

		public override int GetHashCode()
		{
			return this.value.GetHashCode();
		}
	}
}
