using System;
using System.ComponentModel;

namespace Zalvira.UI
{
    /// <summary>
    /// Binds properties of a source object to targets or handlers by property name.
    /// </summary>

    public class PropertyBinding
    {
        /// <summary>
        ///  This binding enforces that a source value will be reflected in a target, by
        ///  sending updates of the source only. It is intended for use when binding controls
        ///  to values within a source model such as a view model.
        /// </summary>
        /// <param name="sourcePropertyName">By name.</param>
        /// <param name="targetPropertyName">By name.</param>
        public static void SetOneWay(INotifyPropertyChanged source,
            string sourcePropertyName, object target, string targetPropertyName)
        {
            // Both names must be public properties on the runtime types of the source and target.
            var sourceProperty = source.GetType().GetProperty(sourcePropertyName);
            var targetProperty = target.GetType().GetProperty(targetPropertyName);

            // The types must match exactly. For example, an int source cannot bind to an int? or
            // object target.
            if (sourceProperty.PropertyType != targetProperty.PropertyType)
                throw new ArgumentException($"Property type '{targetProperty.PropertyType}' is not compatible with '{sourceProperty.PropertyType}'", nameof(targetProperty));

            // This handler is never removed, so the source keeps the target reachable. A null or
            // empty property name does not update the target.
            source.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName != sourcePropertyName)
                    return;

                var value = sourceProperty.GetValue(source);

                targetProperty.SetValue(target, value);
            };

            // Copies the current value immediately so the target is in sync before the first
            // change.
            targetProperty.SetValue(target, sourceProperty.GetValue(source));
        }
        
        /// <summary>
        /// Binds a source property to a delegate that will be invoked when the property changes. This is wery useful
        /// for one-way binding to native components completly outside of MVVM layer.
        /// </summary>
        /// <param name="source">The source property (usually a view model property)</param>
        /// <param name="propertyName">Name of the source property</param>
        /// <param name="handler">The delegate that will invoke the target.</param>
        public static void SetHandler(INotifyPropertyChanged source, string propertyName, Action handler)
        {
            // The property must exist on the source's runtime type. This is checked before the
            // handler null check.
            if(source.GetType().GetProperty(propertyName) == null)
                throw new ArgumentException($"Property \"{propertyName}\" is not defined on the source.", nameof(propertyName));

            if(handler == null)
                throw new ArgumentNullException(nameof(handler));

            source.PropertyChanged -= Handler;
            source.PropertyChanged += Handler;

            // Only an exact name match invokes the handler. A null or empty name, meaning all
            // properties changed, does not.
            void Handler(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == propertyName)
                    handler();
            }
        }
    }   
}
