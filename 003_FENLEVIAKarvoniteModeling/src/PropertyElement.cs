/*
 * Models one persistent property of a persistent class or structure, tying the element's Name to a
 * property declared by the parent type's mapped type. The reflected property is cached in
 * mappedProperty. Only UpdateReflectionData assigns it, and only ValidateCore calls that, so the
 * display properties and OnWrite show what the last validation resolved. ValidateCore runs ordered
 * checks, each passing either a message or null to UpdateError, and the first check that fails
 * suppresses every later one.
 */
using System;
using System.ComponentModel;
using System.Xml;
using FENLEVIA.Karvonite.PersistenceBoundaries;

namespace FENLEVIA.Karvonite.Modeling
{
	/// <summary>
	/// Represents a persistent property.
	/// </summary>
	
	[DisplayName("Persistent Property")]
	public sealed class PropertyElement : ModelElement
	{
		private const string PropertiesCategory = "Member Properties";

		/// <summary>
		/// Null when there is no parent type, no mapped type, or no property declared with this
		/// element's Name.
		/// </summary>
		private IMappedProperty mappedProperty;

		#region Constructors


		public  PropertyElement(TypeElement parent) : base(parent) {}

		internal PropertyElement(Model model, TypeElement parent, XmlNode node) : base(model, parent, node) {}

		internal PropertyElement(TypeElement parent, int id, string name) : base(parent, id, name) {}
		#endregion

		#region Data provider
		

		/// <summary>
		/// Looks the property up by Name on the parent's mapped type, and resets the cache to null
		/// when either is missing so that no stale property is kept.
		/// </summary>
		private void UpdateReflectionData()
		{
			if (TypeElement == null || TypeElement.MappedType == null)
			{
				mappedProperty = null;
				return;
			}

			mappedProperty = TypeElement.MappedType.GetDeclaredProperty(Name);
		}
		#endregion

		#region Xml Serialization

		protected override void OnWrite(XmlWriter writer)
		{
			base.OnWrite(writer);

			// Unresolved properties are written without the MappedType attribute.
			if (mappedProperty != null)
			{
				writer.WriteAttributeString("MappedType", mappedProperty.PropertyType.FriendlyName);
			}
		}
		#endregion

		#region Validation
		

		/// <summary>
		/// For example, if the mapped type lacks a property called Name, PropertyNotFound gets a
		/// FatalError message and each of the five later checks gets null.
		/// </summary>
		protected override void ValidateCore()
		{
			UpdateReflectionData();

			// By this point UpdateReflectionData has already reset mappedProperty to null, since a
			// null Parent gives a null TypeElement.
			if (Parent == null) 
			{
				// This typically happens when the element was just created and not yet added
				// to the collection.
				return;
			}

			bool hasLowerPriority = TypeElement.MappedType == null; // do not repeat such an error

			string message = null;
			if (!hasLowerPriority && mappedProperty == null)
			{
				message = string.Format("The type '{0}' does not declare a property with the name '{1}'.", 
					TypeElement.FullName, Name);
				// From here on, hasLowerPriority being false means mappedProperty is not null,
				// which is what lets the later checks dereference it without a null test.
				hasLowerPriority = true;
			}
			// UpdateError is called whether or not the check failed, with a null message when it
			// passed.
			UpdateError(ModelElementError.PropertyNotFound, message, ErrorLevel.FatalError);

			message = null;
			if (!hasLowerPriority && !Model.IsValidPropertyType(mappedProperty))
			{
				message = string.Format("The type of the property '{0}' is not a persistable type.", Name);
				hasLowerPriority = true;
			}
			UpdateError(ModelElementError.PropertyTypeIsNotPersistable, message);

			message = null;
			if (!hasLowerPriority)
			{
				// A property with only a getter or only a setter fails this check.
				if (!mappedProperty.CanRead || !mappedProperty.CanWrite)
				{
					message = string.Format("The property '{0}' must be read-write. Try to add use a field instead.", Name);
					hasLowerPriority = true;
				}
			}
			UpdateError(ModelElementError.PropertyMustBeReadWrite, message);

			message = null;
			// Only structure parents are checked here; a property type that the model maps to a
			// ClassElement is rejected.
			if (!hasLowerPriority && Parent is StructElement)
			{
				ClassElement element = Model.FindTypeElement(mappedProperty.PropertyType) as ClassElement;
				if (element != null)
				{
					message = string.Format("'{0}': The type of a persistent property declared in a persistent structure cannot be a persistent class.", Name);
					hasLowerPriority = true;
				}
			}
			UpdateError(ModelElementError.PropertyTypeInStructReferencesPersistentClass, message);


			message = null;
			// Null for structure parents, which skips the base type scan entirely.
			ClassElement classElement = Parent as ClassElement;
			if (!hasLowerPriority && classElement != null)
			{
				// Base types the model does not know are skipped; the first one that holds a
				// same-named PropertyElement is reported and the scan stops.
				foreach (string baseTypeName in classElement.MappedType.BaseTypes)
				{
					// Each base type entry is split at its first comma into two parts for the
					// lookup, for example "A.B, Asm" gives "A.B" and " Asm". An entry without a
					// comma throws IndexOutOfRangeException at nameParts[1].
					string[] nameParts = baseTypeName.Split(',');
					TypeElement baseElement = Model.FindTypeElement(nameParts[0], nameParts[1]);
					if (baseElement == null) 
					{
						continue;
					}
					if (baseElement.Elements.Find<PropertyElement>(Name) != null)
					{
						message = string.Format(
							"'{0}': a persistent property with the same name is already declared in the '{1}' class.", 
							Name, baseElement.MappedType.FullDisplayName);
						hasLowerPriority = true;
						break;
					}
				}
			}
			UpdateError(ModelElementError.PropertyDeclaredInBaseType, message);
			
			message = null;
			if (!hasLowerPriority)
			{
				// Only collection and dictionary property types are checked for a default
				// constructor.
				if (mappedProperty.PropertyType.IsCollection || mappedProperty.PropertyType.IsDictionary)
				{
					if (!mappedProperty.PropertyType.HasDefaultConstructor)
					{
						message = string.Format("'{0}': collection or dictionary has no default constructor.", Name);
						hasLowerPriority = true;
					}
				}
			}
			// A missing default constructor is only a warning, yet it still sets hasLowerPriority,
			// so any check added after it would be skipped.
			UpdateError(ModelElementError.PropertyTypeHasNoDefaultConstructor, message, ErrorLevel.Warning);

		}
		#endregion

		#region Public properties

		/// <summary>
		/// Properties are leaves, and CanParent below refuses every child type.
		/// </summary>
		internal override bool Leaf 
		{
			get {return true;}
		}

		[Description("Specify the property's access modifier.")]
		[Category(PropertiesCategory)]
		public string Access
		{
			get
			{
				if (mappedProperty != null)
				{
					return mappedProperty.AccessModifier;
				}
				return string.Empty;
			}
		}

		[Category(PropertiesCategory)]
		[Description("Specify the read/write characteristics of the property.")]
		public string Accessors
		{
			get
			{
				if (mappedProperty == null)
				{
					return string.Empty;
				}
				return mappedProperty.Accessors;
			}
		}


		public override bool CanParent(Type type)
		{
			return false;
		}


		/// <summary>
		/// Overridden only to show the inherited Id in the property grid under the member category.
		/// </summary>
		[Category(PropertiesCategory)]
		[Browsable(true)]
		public override int Id
		{
			get { return base.Id;}
		}

		[Browsable(false)]
		public IMappedProperty MappedProperty
		{
			get {return mappedProperty;}
		}


		[Browsable(false)]
		public NamespaceElement Namespace
		{
			get
			{
				if (TypeElement != null)
				{
					return TypeElement.Namespace;
				}
				return null;
			}
		}

		/// <summary>
		/// Maps each PersistableTypeKind to a display label; a kind not listed here, or no resolved
		/// property, yields an empty string.
		/// </summary>
		[Category(PropertiesCategory)]
		[Description("The kind of persistable type of the property.")]
		[DisplayName("Persistable Type Kind")]
		public string PersistableTypeKind_
		{
			get
			{
				if (mappedProperty == null) return string.Empty;
				if (mappedProperty.PropertyType.PersistableTypeKind == PersistableTypeKind.Enumeration) 
					return "Enumeration";
				if (mappedProperty.PropertyType.PersistableTypeKind == PersistableTypeKind.Collection) 
					return "Collection";
				if (mappedProperty.PropertyType.PersistableTypeKind == PersistableTypeKind.Dictionary) 
					return "Dictionary";
				if (mappedProperty.PropertyType.PersistableTypeKind == PersistableTypeKind.PredefinedType) 
					return "Predefined Type";
				if (mappedProperty.PropertyType.PersistableTypeKind == PersistableTypeKind.Structure) 
					return "Persistent Structure";
				if (mappedProperty.PropertyType.PersistableTypeKind == PersistableTypeKind.Class) 
					return "Persistent Class";
				return string.Empty;
			}
		}

		
		[Description("The type of the property.")]
		[Category(PropertiesCategory)]
		public string Type
		{
			get
			{
				if (mappedProperty != null)
				{
					return mappedProperty.PropertyType.FullDisplayName;
				}
				return string.Empty;
			}
		}


		/// <summary>
		/// Null when the parent is not a TypeElement; UpdateReflectionData and Namespace both rely
		/// on this cast.
		/// </summary>
		[Browsable(false)]
		public TypeElement TypeElement
		{
			get {return Parent as TypeElement;}
		}

		#endregion
	}
}
