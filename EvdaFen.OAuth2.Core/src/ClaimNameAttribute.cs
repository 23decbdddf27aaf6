/*
 * Attribute that attaches a string name, set once through its constructor, to code.
 */
using System;

namespace EvdaFen.OAuth2.Core
{
    public class ClaimNameAttribute : Attribute
    {
        public string Name { get; private set; }

        public ClaimNameAttribute(string name)
        {
            Name = name;
        }
    }
}
