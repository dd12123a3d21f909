namespace UrlRules
{
    /// <summary>A url rule of the friendly-url settings: an extension the internal aliases list.</summary>
    public class UrlRule
    {
        public string Extension;

        public override bool Equals(object obj)
        {
            UrlRule other = obj as UrlRule;
            return other != null && string.Equals(other.Extension, Extension, System.StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return (Extension ?? "").ToLowerInvariant().GetHashCode();
        }
    }
}

namespace ProviderSettings
{
    public enum SwitchState
    {
        Off,
        On
    }
}
