/*
 * Creates a column-properties object from a type name and initialises it from a properties string
 * by calling the subclass's Init.
 */
using System;
using Resources = MXreport.Properties.Resources ;

namespace MXreport.TemplateElements
	{
    [System.Reflection.Obfuscation(Feature ="renaming", ApplyToMembers=true)]
    public abstract class CustomReportColumnProperties
		{
		public abstract void Init( string properties );

		/// <summary>
		/// Returns null when the type is not found or does not derive from this class. The type
		/// needs a public parameterless constructor.
		/// </summary>
		public static CustomReportColumnProperties CreateProperties( string className, string properties )
			{
			Type propertiesType = Type.GetType(className);
			if (propertiesType != null && propertiesType.IsSubclassOf(typeof(CustomReportColumnProperties)))
				{
				CustomReportColumnProperties result = Activator.CreateInstance(propertiesType) as CustomReportColumnProperties;
				result.Init( properties );
				return result;
				}
			return null;
			}
		}
	 }
