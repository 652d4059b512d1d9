/*
 * Records each PropertyChanged event from a subject as a name and value pair, in the order raised,
 * so unit tests can check what changed. The value is read by reflection when the event fires, so
 * it is the value at that moment. ChangesFor filters the pairs by name and casts them, and
 * AssertHasChanges compares them in order against the expected values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Zalvira.UI.Monitors
{
    public class PropertyMonitor
    {
        private readonly List<Tuple<string, object>> changes;

        public PropertyMonitor(INotifyPropertyChanged subject)
        {
            changes = new List<Tuple<string, object>>();

            subject.PropertyChanged += (sender, e) =>
            {
                // If the event names no public property on the sender, a null value is recorded
                // rather than an exception thrown.
                var value = sender.GetType().GetProperty(e.PropertyName)?.GetValue(sender);

                changes.Add(new Tuple<string, object>(e.PropertyName, value));
            };
        }

        public IReadOnlyList<Tuple<string, object>> Changes => changes;

        public bool DidChange(string propertyName)
        {
            return changes.FirstOrDefault(kv => kv.Item1 == propertyName) != null;
        }
        /// <summary>
        /// Example: PropertyMonitor.ChangesFor&lt;int&gt;("TotalUnassigned") returns a list of all changes.
        /// </summary>
        public List<(string propertyName, T value)> ChangesFor<T>(string propertyName)
        {
            // The cast unboxes exactly, so a recorded value that is not a T throws
            // InvalidCastException.
            return changes.Where(kv => kv.Item1 == propertyName).Select(kv => (kv.Item1, (T)kv.Item2)).ToList();
        }

        /// <summary>
        /// Example: PropertyMonitor.AssertHasChanges("IsBusy", true, false);
        /// </summary>
        public void AssertHasChanges<T>(string propertyName, params T[] expectedValues)
        {
            var changes = ChangesFor<T>(propertyName);

            // The count must match exactly, so one extra change fails even when the earlier values
            // agree.
            if (expectedValues.Length != changes.Count)
                throw new Exception($"Expected {expectedValues.Length} changes for property {propertyName} but {changes.Count} changes were found.");

            for (var i = 0; i < expectedValues.Length; i++)
            {
                var expected = expectedValues[i];
                var actual = changes[i].value;

                // Values match if they are equal or if their ToString text is the same. For
                // example, two separate objects that both print "A" pass.
                if (object.Equals(expected, actual) == false &&
                    expected?.ToString() != actual?.ToString())
                    throw new Exception($@"
{nameof(PropertyMonitor)}.{nameof(AssertHasChanges)}

PropertyName: {propertyName}
ChangeIndex: {i}
Expected: {expectedValues[i]}
Actual: {changes[i].value}
");
            }
        }
    }
}
