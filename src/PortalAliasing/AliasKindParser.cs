using System;

namespace PortalAliasing
{
    /// <summary>The kind of browser a chosen portal alias is for, as the alias settings write it.</summary>
    internal static class AliasKindParser
    {
        internal enum AliasKind
        {
            Normal,
            Mobile
        }

        internal static AliasKind Parse(string value)
        {
            AliasKind kind;
            return Enum.TryParse(value, true, out kind) ? kind : AliasKind.Normal;
        }
    }
}
