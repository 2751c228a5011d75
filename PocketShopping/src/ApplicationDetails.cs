using System;
using System.Reflection;

namespace PocketShopping
{
	/// <summary>
	/// Holds no instance state; every member is static.
	/// </summary>
	public class ApplicationDetails
	{
		/// <summary>
		/// These are per-property cache fields. Each one is written only by the property of the
		/// same name and lasts between calls, so a value found once is kept if a later lookup finds
		/// no attribute.
		/// </summary>
		private static string companyName = string.Empty;
		private static string productVersion = string.Empty;
		private static string productName = string.Empty;
		private static string copyRightsDetail = string.Empty;
		private static string productTitle = string.Empty;
		private static string productDescription = string.Empty;

		/// <summary>
		/// Get the company name of the application.
		/// </summary>
		public static string CompanyName
		{
			get
			{
				// GetExecutingAssembly returns the assembly that contains this class, so the
				// values describe that assembly even when another assembly calls these properties.
				Assembly currentAssembly = Assembly.GetExecutingAssembly();
				if (currentAssembly != null)
				{
					// The false argument skips inherited attributes, and only the first match in
					// the array is used.
					object[] companyObjects = currentAssembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
					if (companyObjects != null && companyObjects.Length > 0)
					{
						companyName = ((AssemblyCompanyAttribute)companyObjects[0]).Company;
					}
					if (string.IsNullOrEmpty(companyName))
					{
						companyName = string.Empty;
					}
				}
				return companyName;
			}
		}

		/// <summary>
		/// Get the ProductVersion detail of the current application.
		/// </summary>
		public static string ProductVersion
		{
			get
			{
				Assembly currentAssembly = Assembly.GetExecutingAssembly();

				if (currentAssembly != null)
				{
					// The attribute is read first. The identity version below is used only while
					// the stored text is still empty, so once either source has given text the
					// fallback no longer runs.
					object[] versionObjects = currentAssembly.GetCustomAttributes(typeof(AssemblyVersionAttribute), false);
					if (versionObjects != null && versionObjects.Length > 0)
					{
						productVersion = ((AssemblyVersionAttribute)versionObjects[0]).Version;
					}
					if (string.IsNullOrEmpty(productVersion))
					{
						if (currentAssembly.GetName().Version.Build == 0 && currentAssembly.GetName().Version.Revision==0)
						{
							productVersion = currentAssembly.GetName().Version.ToString(2);
						}
						else if (currentAssembly.GetName().Version.Revision == 0)
						{
							productVersion = currentAssembly.GetName().Version.ToString(3);
						}
						else
						{
							productVersion = currentAssembly.GetName().Version.ToString(4);
						}
					}
				}
				return productVersion;
			}
		}

		/// <summary>
		/// Get the product name detail of the current application.
		/// </summary>
		public static string ProductName
		{
			get
			{
				Assembly currentAssembly = Assembly.GetExecutingAssembly();
				if (currentAssembly != null)
				{
					object[] productObjects = currentAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
					if (productObjects != null && productObjects.Length > 0)
					{
						productName = ((AssemblyProductAttribute)productObjects[0]).Product;
					}
					if (string.IsNullOrEmpty(productName))
					{
						productName = string.Empty;
					}
				}
				return productName;
			}
		}

		/// <summary>
		/// Gets the copy rights detail of current application.
		/// </summary>
		public static string CopyRightsDetail
		{
			get
			{
				Assembly currentAssembly = Assembly.GetExecutingAssembly();
				if (currentAssembly != null)
				{
					object[] copyRightsObjects = currentAssembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
					if (copyRightsObjects != null && copyRightsObjects.Length > 0)
					{
						copyRightsDetail = ((AssemblyCopyrightAttribute)copyRightsObjects[0]).Copyright;
					}
					if (string.IsNullOrEmpty(copyRightsDetail))
					{
						copyRightsDetail = string.Empty;
					}
				}
				return copyRightsDetail;
			}
		}

		/// <summary>
		/// Gets the Application title name from the assembly properties.
		/// </summary>
		public static string ProductTitle
		{
			get
			{
				Assembly currentAssembly = Assembly.GetExecutingAssembly();
				if (currentAssembly != null)
				{
					object[] titleObjects = currentAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
					if (titleObjects != null && titleObjects.Length > 0)
					{
						productTitle = ((AssemblyTitleAttribute)titleObjects[0]).Title;
					}
					if (string.IsNullOrEmpty(productTitle))
					{
						productTitle = string.Empty;
					}
				}
				return productTitle;
			}
		}

		/// <summary>
		/// Gets the ApplicationDescription from the assembly file.
		/// </summary>
		public static string ProductDescription
		{
			get
			{
				Assembly currentAssembly = Assembly.GetExecutingAssembly();
				if (currentAssembly != null)
				{
					object[] description = currentAssembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
					if (description != null && description.Length > 0)
					{
						productDescription = ((AssemblyDescriptionAttribute)description[0]).Description;
					}
					if (string.IsNullOrEmpty(productDescription))
					{
						productDescription = string.Empty;
					}
				}
				return productDescription;
			}
		}
	}
}
