/*
 * Stores a named HTML description template with its text, an enabled flag and a list of custom
 * attributes, with constructors for new or identified templates and a copy method that can drop
 * the id.
 */
using Zalvira.WCF.Core;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalvira.WCF.Auction.Biz
{
    [DataContract]
    public class HtmlTemplate : Poco
    {
        #region Private Members

        private int _htmlTemplateID;
        private string _templateName;
        private string _template;
        private bool _Enabled;
        private NavigationObject<List<CustomAttribute>> _CustomAttributes;


        #endregion

        #region Properties

        [DataMember]
        public int HtmlTemplateID
        {
            get { return _htmlTemplateID; }
            set { SetProperty(ref _htmlTemplateID, value); }
        }


        [DataMember]
        public string TemplateName
        {
            get { return _templateName; }
            set { SetProperty(ref _templateName, value); }
        }

        [DataMember]
        public string Template
        {
            get { return _template; }
            set { SetProperty(ref _template, value); }
        }

        [DataMember]
        public bool Enabled
        {
            get { return _Enabled; }
            set { SetProperty(ref _Enabled, value); }
        }


        [DataMember]
        public NavigationObject<List<CustomAttribute>> CustomAttributes
        {
            get
            {
                // The first read creates an empty list by assigning the backing field directly, so
                // that creation skips SetProperty; the assignment uses a conversion from List to
                // NavigationObject.
                if (_CustomAttributes == null) { _CustomAttributes = new List<CustomAttribute>(); }
                return _CustomAttributes;
            }
            set
            {
                // Null is refused, so once filled the field never goes back to null.
                if (value == null) { throw new ArgumentNullException(nameof(value)); }
                SetProperty(ref _CustomAttributes, value);
            }
        }

        #endregion

        #region Constructors

        public HtmlTemplate() : base(true) { }

        public HtmlTemplate(string templateName, string template, bool enabled)
            : base(true)
        {
            TemplateName = templateName;
            Template = template;
            Enabled = enabled;
        }

        public HtmlTemplate(int htmlTemplateID, string templateName, string template, bool enabled)
            : this(templateName, template, enabled)
        {
            HtmlTemplateID = htmlTemplateID;
        }

        public HtmlTemplate Clone(bool copyIdentity = false)
        {
            // MemberwiseClone is shallow: the copy shares the same CustomAttributes object, so
            // list changes show in both templates. Unless copyIdentity is true, the copy's id is
            // reset to 0 through the setter.
            HtmlTemplate template = (HtmlTemplate)MemberwiseClone();
            if (!copyIdentity) { template.HtmlTemplateID = 0; }
            return template;
        }

        #endregion
    }
}
