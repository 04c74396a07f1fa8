/*
 * Defines two assembly-level attributes that each keep the one string given to their constructor
 * and return it unchanged from a read-only property.
 */
using System;
namespace System.Data.SQLite
{
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public sealed class AssemblySourceIdAttribute : Attribute
    {
        /// <summary>
        /// Assigned only in the constructor, so the value cannot change once the attribute is
        /// built.
        /// </summary>
        private string sourceId;
        public AssemblySourceIdAttribute(string value)
        {
            this.sourceId = value;
        }
        public string SourceId
        {
            get
            {
                return this.sourceId;
            }
        }
    }
    [AttributeUsage(AttributeTargets.Assembly, Inherited = false)]
    public sealed class AssemblySourceTimeStampAttribute : Attribute
    {
        private string sourceTimeStamp;
        public AssemblySourceTimeStampAttribute(string value)
        {
            this.sourceTimeStamp = value;
        }
        public string SourceTimeStamp
        {
            get
            {
                return this.sourceTimeStamp;
            }
        }
    }
}
