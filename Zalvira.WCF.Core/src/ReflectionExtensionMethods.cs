namespace Zalvira.WCF.Core
{
	using System;
	using System.ComponentModel;
	using System.Linq;
	using System.Reflection;
	using System.Runtime.CompilerServices;

	using Zalvira.WCF.Core;

	public static class ReflectionExtensionMethods
	{
		/// <summary>
		/// Iterates through the properties and sets their
		/// value based on their DefaultValue attribute (if it exists)
		/// </summary>
		/// <param name="obj"></param>
		public static void InitializePropertyDefaultValues(this object obj)
		{
			// Every writable public property is visited. Properties with no DefaultValueAttribute
			// still get a fallback for int, decimal, double, bool, Guid and DateTime, so those are
			// overwritten too.
			foreach (var p in obj.GetType().GetProperties())
			{
				if (p.CanWrite)
				{
					var value = p.GetDefaultValue();
					// Null means no default is known, so the property keeps its current value.
					// This covers other types without the attribute, or an attribute value of
					// null.
					if (value != null)
					{
						p.SetValue(obj, value, null);
					}
				}
			}
		}

		/// <summary>
		/// Gets the requested property (for use when iterating over fields)
		/// method should be called with nameof(FIELDNAME_HERE)
		/// </summary>
		/// <param name="obj">The object from which properties are to be retrieved</param>
		/// <param name="propertyName">The name of the property that is being requested, this parameter is decorated with CallerMemberName so that it will automatically populate</param>
		/// <returns>The requested property, or null</returns>
		public static PropertyInfo GetProperty(this object obj, [CallerMemberName] string propertyName = null)
		{
			// With no argument, CallerMemberName supplies the calling member's name. Returns null
			// if no public property has that name.
			return obj.GetType().GetProperty(propertyName);
		}

		/// <summary>
		/// Gets the default value of the requested property (as defined by that property's DefaultValueAttribute)
		/// </summary>
		/// <param name="property">The property for which the default value is required</param>
		/// <returns>The default value, or null</returns>
		public static object GetDefaultValue(this PropertyInfo property)
		{
			if (property != null)
			{
				var attribute = property.GetCustomAttributes(typeof(DefaultValueAttribute), false)
					.ToList()
					.FirstOrDefault() as DefaultValueAttribute;

				if (attribute != null)
				{
					var value = attribute.Value;
					if (value == null)
					{
						return null;
					}
					// Convert.ChangeType cannot produce a Guid, so Guid and DateTime defaults are
					// parsed from text. Bad text throws FormatException.
					if (property.PropertyType == typeof(Guid))
					{
						return Guid.Parse(value.ToString());
					}
					else if (property.PropertyType == typeof(DateTime))
					{
						return DateTime.Parse(value.ToString());
					}
					else if (property.IsNullableType())
					{
						// Convert.ChangeType rejects Nullable<T> targets, so the value is
						// converted to T. SetValue accepts a boxed T for a T? property.
						return Convert.ChangeType(value, Nullable.GetUnderlyingType(property.PropertyType));
					}
					else
					{
						// Throws InvalidCastException or FormatException if the attribute value
						// cannot be converted.
						return Convert.ChangeType(value, property.PropertyType);
					}
				}
				else
				{
					// There was no default value set via DefaultValueAttribute (probably should have been....) just return appropriate defaults by data type
					if (property.PropertyType == typeof(int)) { return 0; }
					if (property.PropertyType == typeof(decimal)) { return decimal.Zero; }
					if (property.PropertyType == typeof(double)) { return (double)0; }
					if (property.PropertyType == typeof(bool)) { return false; }
					if (property.PropertyType == typeof(Guid)) { return Guid.Empty; }
					if (property.PropertyType == typeof(DateTime)) { return new DateTime(1753, 1, 1); } // Minimum value allowed in MSSQL 2005 and below
				}
			}
			// Also reached when property is null.
			return null;
		}

		/// <summary>
		/// Gets the default value of the requested property (as defined by that property's DefaultValueAttribute)
		/// </summary>
		/// <param name="obj">The object from which properties are to be retrieved</param>
		/// <param name="propertyName">The name of the property that is being requested, this parameter is decorated with CallerMemberName so that it will automatically populate</param>
		/// <returns>The default value, or null</returns>
		public static object GetDefaultValue(this object obj, [CallerMemberName] string propertyName = null)
		{
			var property = obj.GetType().GetProperty(propertyName);
			if (property != null)
			{
				return property.GetDefaultValue();
			}

			return null;
		}
		
		/// <summary>
		/// Determines whether the value provided is equal to the default value for the given property.  It does this by
		/// checking the property's DefaultValueAttribute
		/// </summary>
		/// <param name="property">The property being examined</param>
		/// <param name="value">The value being compared against the property's default value</param>
		/// <returns>Whether the value provided is equal to the default value for a given property</returns>
		public static bool IsDefaultValue(this PropertyInfo property, object value)
		{
			// object.Equals on boxed values needs matching runtime types: a boxed int 0 equals 0
			// but not 0L or 0m.
			return object.Equals(property.GetDefaultValue(), value);
		}

		/// <summary>
		/// Determines whether the value provided is equal to the default value for the given property.  It does this by
		/// checking the property's DefaultValueAttribute
		/// </summary>
		/// <param name="obj">The object containing the property being examined</param>
		/// <param name="value">The value being compared against the property's default value</param>
		/// <param name="propertyName">The name of the property being analyzed, this parameter is decorated with CallerMemberName so that it will automatically populate</param>
		/// <returns>Whether the value provided is equal to the default value for a given property</returns>
		public static bool IsDefaultValue(this object obj, object value, [CallerMemberName] string propertyName = null)
		{
			// If the property is not found, GetDefaultValue receives null and returns null, so
			// this is true only when value is null.
			return object.Equals(obj.GetType().GetProperty(propertyName).GetDefaultValue(), value);
		}

		/// <summary>
		/// Determines whether the given property should set the "HasChanges" flag
		/// when it's value is changed
		/// </summary>
		/// <param name="property">The property being examined</param>
		/// <returns>Whether the "HasChanges" flag should be set when the value of the property is changed</returns>
		public static bool SetHasChangesFlagOnChange(this PropertyInfo property)
		{
			SetHasChangesFlagOnChangeAttribute a = null;
			if (property != null)
			{
				a = property.GetCustomAttributes(typeof(SetHasChangesFlagOnChangeAttribute), false)
							.ToList()
							.FirstOrDefault() as SetHasChangesFlagOnChangeAttribute;
			}
			// A missing attribute, or a null property, counts as true. Only an explicit false
			// stops the flag.
			return a == null || a.Value;
		}

		/// <summary>
		/// Determines whether a given property has a nullable type (int?, bool?, etc)
		/// </summary>
		/// <param name="property">The property being examined</param>
		/// <returns>Whether the property is of a nullable type</returns>
		public static bool IsNullableType(this PropertyInfo property)
		{
			return property.PropertyType.IsGenericType && (property.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>));
		}

		/// <summary>
		/// Determines whether the given object contains a nullable type (int?, bool?, etc)
		/// </summary>
		/// <param name="storage">The object being examined</param>
		/// <returns>Whether the object is of a nullable type</returns>
		public static bool IsStorageNullable<T>(this T storage)
		{
			return typeof(T).IsGenericType && (typeof(T).GetGenericTypeDefinition() == typeof(Nullable<>));
		}

		/// <summary>
		/// Determines whether the InitializeDefaultValuesAttribute is set to true for the given object's class
		/// </summary>
		/// <param name="source">The poco object to be examined</param>
		/// <returns>Whether the object should initialize it's properties to default values as defined by DefaultValueAttribute</returns>
		public static bool ShouldInitializeDefaultValues(this Poco source)
		{
			InitializeDefaultValuesAttribute a = null;
			if (source != null)
			{
				a = source.GetType().GetCustomAttributes(typeof(InitializeDefaultValuesAttribute), false)
							.ToList()
							.FirstOrDefault() as InitializeDefaultValuesAttribute;
			}
			// A missing attribute, or a null source, means true. A bare [InitializeDefaultValues]
			// uses the parameterless constructor and means false.
			return a == null || a.Value;
		}
	}
}
