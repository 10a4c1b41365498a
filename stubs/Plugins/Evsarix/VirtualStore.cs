// Stand-in for the Evsarix SDK (ads, billing, Facebook, analytics): the virtual store (catalogue from catalogue.json, purchases); no network, purchases answer unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Evsarix.VirtualStore
{
	public class VirtualStoreException : Exception
	{
		public VirtualStoreException() { }
		public VirtualStoreException(string message) : base(message) { }
	}

	public class Product
	{
		public string Name { get; private set; }
		public Product(string name) { Name = name; }
		public override string ToString() { return Name; }
	}

	public class ProductQuantity
	{
		public int Value { get; private set; }
		public ProductQuantity(int value) { Value = value; }
		public override string ToString() { return Value.ToString(); }
	}

	public class ProductPackageBundle
	{
		public Product Product { get; private set; }
		public ProductQuantity Quantity { get; private set; }
		public ProductPackageBundle(Product product, ProductQuantity quantity) { Product = product; Quantity = quantity; }
		public override string ToString() { return Quantity + " " + Product; }
	}

	public class ProductPackage
	{
		public string Name { get; private set; }
		public string Price { get; private set; }
		public List<ProductPackageBundle> ProductPackageBundles { get; private set; }
		public ProductPackage(string name, string price, List<ProductPackageBundle> bundles)
		{
			Name = name;
			Price = price;
			ProductPackageBundles = bundles ?? new List<ProductPackageBundle>();
		}
		public override string ToString() { return "ProductPackage(" + Name + ": " + string.Join(", ", ProductPackageBundles) + " for " + Price + ")"; }
	}

	public class ProductPackageQuery { }

	public static class VirtualStore
	{
		/// <summary>Test hook: when true a purchase answers paid (exception null). The example never sets it.</summary>
		public static bool AnswerPaid { get; set; }

		public static void QueryProductPackages(ProductPackageQuery query)
		{
			List<ProductPackage> packages = null;
			VirtualStoreException error = null;
			try { packages = LoadCatalogue(); }
			catch (Exception e) { error = new VirtualStoreException("Catalogue not readable: " + e.Message); }
			Debug.Log("VirtualStore.QueryProductPackages: " + (error == null ? packages.Count + " packages" : error.Message));
			Evsarix.Later(() => Evsarix.Dispatch<IVirtualStoreCallback>(cb => cb.OnProductPackagesQuery(packages, error)));
		}

		public static void Purchase(string productPackageName)
		{
			ProductPackage package = null;
			VirtualStoreException error = null;
			try { package = LoadCatalogue().Find(p => p.Name == productPackageName); }
			catch (Exception e) { error = new VirtualStoreException("Catalogue not readable: " + e.Message); }
			if (package == null)
			{
				package = new ProductPackage(productPackageName, string.Empty, null);
				error = error ?? new VirtualStoreException("Unknown product package: " + productPackageName);
			}
			else if (!AnswerPaid)
				error = new VirtualStoreException("Purchase not completed: the store stand-in takes no payment");
			Debug.Log("VirtualStore.Purchase " + productPackageName + ": " + (error == null ? "paid" : error.Message));
			Evsarix.Later(() => Evsarix.Dispatch<IPurchaseStatusCallback>(cb => cb.OnProductPackagePurchase(package, error)));
		}

		static List<ProductPackage> LoadCatalogue()
		{
			List<ProductPackage> packages = new List<ProductPackage>();
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "catalogue.json"))))
			{
				foreach (JsonElement p in doc.RootElement.GetProperty("packages").EnumerateArray())
				{
					List<ProductPackageBundle> bundles = new List<ProductPackageBundle>();
					foreach (JsonElement b in p.GetProperty("bundles").EnumerateArray())
						bundles.Add(new ProductPackageBundle(new Product(b.GetProperty("product").GetString()), new ProductQuantity(b.GetProperty("quantity").GetInt32())));
					packages.Add(new ProductPackage(p.GetProperty("name").GetString(), p.GetProperty("price").GetString(), bundles));
				}
			}
			return packages;
		}
	}
}
