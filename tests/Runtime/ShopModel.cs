using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Shop.Model
{
	public class Order
	{
		public int number;
		public Money total;
		public Customer customer;
		public Dictionary<string, int> tags;
		public double weight;
		public float share;

		public List<OrderLine> Lines { get; set; }
	}

	public class OrderLine
	{
		public string Product;
		public ushort Quantity;
	}

	public class Customer : INotifyPropertyChanged
	{
		private string name;

		public event PropertyChangedEventHandler PropertyChanged;

		public string Name
		{
			get { return this.name; }
			set
			{
				this.name = value;
				if (this.PropertyChanged != null)
					this.PropertyChanged(this, new PropertyChangedEventArgs("Name"));
			}
		}
	}

	public class Catalog
	{
		public Dictionary<string, Customer> customers;
	}

	/// <summary>
	/// A subclass that the model leaves out.
	/// </summary>
	public class Vip : Customer
	{
	}

	public struct Money
	{
		public decimal Amount;
	}

	/// <summary>
	/// A class whose only property fails when it is written, to break a save half way.
	/// </summary>
	public class Faulty
	{
		public string Text
		{
			get { throw new InvalidOperationException("Cannot be written."); }
			set { }
		}
	}
}
