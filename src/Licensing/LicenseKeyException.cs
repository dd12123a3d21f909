using System;

namespace Licensing
{
    internal class LicenseKeyException : System.Exception
    {
        private const string InvalidFormatMessage = "License key format is invalid.";

        public LicenseKeyException() : base(InvalidFormatMessage)
        {
        }
    }
}
