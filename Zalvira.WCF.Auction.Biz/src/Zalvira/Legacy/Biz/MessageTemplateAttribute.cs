using System;

namespace Zalvira.Legacy.Biz
{
    /// <summary>
    /// The message written for a history type; $1, $2, ... stand for the entry's arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MessageTemplateAttribute : Attribute
    {
        public MessageTemplateAttribute(string template)
        {
            Template = template;
        }

        public string Template { get; }
    }
}
