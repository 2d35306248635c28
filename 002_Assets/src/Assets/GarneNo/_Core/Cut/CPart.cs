using GarneNo.Core.Model.Solution;
using OldModel_temp;

namespace GarneNo.Core.Cut
{
	/// <summary>
	/// A part to be cut: the base panel gets length and width, and this class adds quantity, turn
	/// flag and original position.
	/// </summary>
	public class CPart : CutPanel
	{
		public int Qty;
		public int Plased; // this prop is used for algoritms
		public bool Turn;
		// Index of this on in the initial list of parts.
		// Use to match two list copies in classes (with different sorting)
		public int iD_in_Order;
		
		/// <summary>
		/// Plased is not set here, so it starts at 0 for every new part.
		/// </summary>
		public CPart(int length, int width, bool turn, int qty, int index) : base(length, width)
		{
			Turn = turn;
			Qty = qty;
			iD_in_Order = index;
		}
	}
}
