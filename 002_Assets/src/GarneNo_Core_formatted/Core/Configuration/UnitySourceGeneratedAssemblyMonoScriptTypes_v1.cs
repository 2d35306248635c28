/*
 * Declares a partial class whose nested struct bundles raw file-path and type byte data with their
 * totals and an editor-only flag.
 */
using UnityEngine;
using System.Runtime;
using System.Runtime.CompilerServices;

#pragma warning disable 0219
#pragma warning disable 0414

internal partial class UnitySourceGeneratedAssemblyMonoScriptTypes_v1
{
	struct MonoScriptData
	{
		public byte[] FilePathsData;
		public byte[] TypesData;
		public int TotalTypes;
		public int TotalFiles;
		public bool IsEditorOnly;
	}
}
