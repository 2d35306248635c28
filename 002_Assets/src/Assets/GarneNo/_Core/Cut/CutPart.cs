using OldModel_temp;

namespace GarneNo.Core.Cut
{
	// A part being cut: its panel, turned or not (CalcUtils.Turn_CutPart).
	public class CutPart : CutPanel
	{
		public bool Turned;
	}
}
