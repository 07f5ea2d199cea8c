/*
 * Collects the file paths of every item in a solution's projects, recursing through nested project
 * items. Any exception is written to the Deleaker log and swallowed. Callers then get the files
 * gathered so far, possibly an empty list, instead of an error.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using DeleakerSDK;

namespace Velnofen.DeleakerVSPackage
{
	public class VSUtils
	{
		public static List<string> GetSourceFiles(Solution Solution)
		{
			List<string> sourceFiles = new List<string>();
			try
			{
				foreach (Project project in Solution.Projects)
				{
					foreach (ProjectItem projectItem in project.ProjectItems)
					{
						sourceFiles.AddRange(GetSourceFilesHelper(projectItem));
					}
				}
			}
			catch (Exception ex)
			{
				Api.DeleakerSDK_WriteLogW(string.Format("An exception occured in VSUtils.GetSourceFiles: \"{0}\"\r\n", ex.Message));
			}

			return sourceFiles;
		}

		private static List<string> GetSourceFilesHelper(ProjectItem ProjectItem)
		{
			List<string> sourceFiles = new List<string>();

			try
			{
				// File names are numbered from 1.
				short i = 0;
				// FileCount is read again on each pass. An item with FileCount 2 adds
				// get_FileNames(1) and get_FileNames(2), then recurses into its children.
				for (i = 1; i <= ProjectItem.FileCount; i++)
				{
					sourceFiles.Add(ProjectItem.get_FileNames(i));
				}
				foreach (ProjectItem projItem in ProjectItem.ProjectItems)
				{
					sourceFiles.AddRange(GetSourceFilesHelper(projItem));
				}
			}
			catch (Exception ex)
			{
				Api.DeleakerSDK_WriteLogW(string.Format("An exception occured in VSUtils.GetSourceFilesHelper: \"{0}\"\r\n", ex.Message));
			}

			return sourceFiles;
		}
	}
}
