/*
 * Routing effect tied by id to a platform effect; PropertyName is a plain string.
 */
using Xamarin.Forms;

namespace Zalvira.UI.Effects
{
    public class ValidationEffect : RoutingEffect
    {
        public ValidationEffect() : base("Neatoscan.ValidationEffect")
        {}

        public string PropertyName { get; set; }
    }
}
