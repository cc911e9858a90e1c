using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FENLEVIA.Karvonite.Modeling
{
	/// <summary>
	/// Represents a collection of model element errors. 
	/// </summary>
	public sealed class ModelElementErrorCollection : Collection<ModelElementError>
	{
		/// <summary>
		/// A single shared instance is returned by Empty. It is not read-only, so adding to it
		/// affects every caller.
		/// </summary>
		private static ModelElementErrorCollection emptyCollection
			= new ModelElementErrorCollection(new ModelElementError[] {});
		
		private int errorCount;
		private int fatalErrorCount;
		private int messageCount;
		private int warningCount;


		#region Constructors
		
		internal ModelElementErrorCollection() {}

		internal ModelElementErrorCollection(IEnumerable<ModelElementError> errors)
		{
			foreach (ModelElementError error in errors)
			{
				Add(error);
			}
		}
		#endregion

		#region Helpers
		
		/// <summary>
		/// Walks the whole collection, so each count costs O(n).
		/// </summary>
		private int GetCount(ErrorLevel errorLevel)
		{
			int count = 0;
			foreach (ModelElementError error in this)
			{
				if (error.ErrorLevel == errorLevel)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Every change triggers four full passes, so each insert costs O(n). That keeps the cached
		/// counts exact after any change made through Collection&lt;T&gt;.
		/// </summary>
		private void UpdateCounters()
		{
			messageCount = GetCount(ErrorLevel.Message);
			warningCount = GetCount(ErrorLevel.Warning);
			errorCount = GetCount(ErrorLevel.Error);
			fatalErrorCount = GetCount(ErrorLevel.FatalError);
		}
		#endregion


		protected override void ClearItems()
		{
			base.ClearItems();
			// The counts are recomputed after every change, whether it clears, inserts, removes or
			// replaces an item.
			UpdateCounters();
		}

		protected override void InsertItem(int index, ModelElementError item)
		{
			base.InsertItem(index, item);
			UpdateCounters();
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			UpdateCounters();
		}

		protected override void SetItem(int index, ModelElementError item)
		{
			base.SetItem(index, item);
			UpdateCounters();
		}

		/// <summary>
		/// Returns a shared empty collection of model element errors.
		/// </summary>
		public static ModelElementErrorCollection Empty
		{
			get {return emptyCollection;}
		}

		/// <summary>
		/// Gets the number of errors in the collection.
		/// </summary>
		public int ErrorCount
		{
			get {return errorCount;}
		}


		/// <summary>
		/// Gets the number of fatal errors in the collection.
		/// </summary>
		public int FatalErrorCount
		{
			get {return fatalErrorCount;}
		}


		/// <summary>
		/// Retrieves an error with a specified model element error number from the collection.
		/// </summary>
		/// <returns> Returns <see langword="null"/> if the collection does not contain an error with
		/// the specified error number.
		/// </returns> 
		public ModelElementError GetError(int errorNumber)
		{
			// Returns the first match only. Duplicate error numbers after it are never returned.
			for (int i = 0; i < Count; i++)
			{
				if (this[i].ErrorNumber == errorNumber) 
				{
					return this[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Gets a value indicating whether the collection has at least one error, which is not necessarily
		/// a fatal error.
		/// </summary>
		public bool HasErrors
		{
			// Counts only the Error level. Fatal errors are counted separately, so a collection
			// holding only fatal errors returns false here.
			get {return errorCount > 0;}
		}


		/// <summary>
		/// Gets a value indicating whether the collection has at least one fatal error.
		/// </summary>
		public bool HasFatalErrors
		{
			get {return fatalErrorCount > 0;}
		}


		/// <summary>
		/// Gets the number of error messages in the collection.
		/// </summary>
		public int MessageCount
		{
			get {return messageCount;}
		}


		/// <summary>
		/// Gets the number of warnings in the collection. Messages or errors are not counted.
		/// </summary>
		public int WarningCount
		{
			get {return warningCount;}
		}
	}
}
