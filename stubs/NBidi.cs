// Stand-in for the NBidi library: the Unicode bidi reordering is handed on to ICU (NuGet package icu.net).
namespace NBidi
{
	public static class NBidi
	{
		public static string LogicalToVisual(string logical)
		{
			using (Icu.BiDi bidi = new Icu.BiDi())
			{
				bidi.OrderParagraphsLTR = true;
				bidi.SetPara(logical, Icu.BiDi.DEFAULT_LTR, null);
				return bidi.GetReordered(Icu.BiDi.CallReorderingOptions.DO_MIRRORING);
			}
		}
	}
}
