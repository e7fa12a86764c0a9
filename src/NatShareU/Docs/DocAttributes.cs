/*
 * Declares three attribute types. Their constructors take documentation keys but keep nothing, so
 * the keys exist only where the attributes are applied.
 */
using System;

namespace NatShareU.Docs
{
    public sealed class DocAttribute : Attribute
    {
        public DocAttribute(string descriptionKey)
        {
        }

        public DocAttribute(string summaryKey, string descriptionKey)
        {
        }
    }

    public sealed class CodeAttribute : Attribute
    {
        public CodeAttribute(string key)
        {
        }
    }

    public sealed class RefAttribute : Attribute
    {
        public RefAttribute(params string[] keys)
        {
        }
    }
}
