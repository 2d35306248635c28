/*
 * Data model for planning how rectangular parts are cut from a sheet. CutParameters holds the
 * sheet size, blade, margins and algorithm; CutSheet reads them to build a root CutLine
 * (BasePanel) covering the whole sheet. CutLines form a tree through Parent, and area added to any
 * line is summed up to that root. CPart and Cut_Part describe the parts being placed, with a turn
 * flag and an order index.
 */
using System.Collections.Generic;
using UnityEngine;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

using USheet;

namespace OldModel_temp
{
	public class CutPanel
	{
		public int L {get;set;}
		public int W {get;set;}
		public Vector2Int Pos {get;set;} = Vector2Int.zero;

		public long SQ {
			get {
				// Area in the same units as L and W; the product is computed as int before it is
				// widened to long.
				return this.L*this.W;
			}
		}

		public CutPanel()
		{
			
		}

		public CutPanel(int length, int width)
		{
			this.L = length;
			this.W = width;
		}

		public CutPanel(int length, int width, Vector2Int Position)
		{
			this.L = length;
			this.W = width;
			this.Pos = Position;
		}

	}

	public class CutSheet : CutPanel
	{
		public CutAlgoritm Alg {get;set;}

		public CutLine BasePanel {get;set;}

		public long Parts_Sq {
			get {
				if(BasePanel != null) {
					return BasePanel.Parts_Sq;
				} else {
					return 0;
				}
			}
		}

		private int B;

		public long MaxRestSQ = 0;
		public CutParameters CutParams;

		public UMargins Margins {
			get {
				// Reads through BasePanel, so it only works after the constructor has created
				// BasePanel.
				return BasePanel.Margins;
			}
		}

		public List<int> Lines_index {get;set;} = new List<int>();

		public CutSheet(CutParameters cutParams) : base(cutParams.LL, cutParams.LW)
		{
			this.CutParams = cutParams;

			this.Alg = this.CutParams.ALG;

			// HORZ is the default, so any algorithm other than WIDTH gives horizontal cuts.
			CutDirection cDir = CutDirection.HORZ;
			if(this.Alg == CutAlgoritm.LENGTH) {
				cDir = CutDirection.HORZ;
			} else if (this.Alg == CutAlgoritm.WIDTH) {
				cDir = CutDirection.VERT;
			}

			this.B = this.CutParams.B;

			BasePanel = new CutLine(this.L, this.W, this.CutParams.Margins, cDir, true);
			BasePanel.Margins = this.Margins;
			BasePanel.Pos = Vector2Int.zero;
		}

	}

	public class CutLine : CutPanel
	{
		public CutLine Parent {get;set;}
		public CutDirection Direction {get;set;}
		public List<int> OrderPart_IDs {get;set;} = new List<int>();
		public List<int> Part_IDs {get;set;} = new List<int>();
		public List<Vector2Int> Part_Pos {get;set;} = new List<Vector2Int>();
		private UMargins _margins;
		public UMargins Margins {
			get {
				return this._margins;
			}
			set {
				this._margins = value;
			}
		}
		public CutPanel AvailableSpace {get;set;}
		public CutPanel Rest {get;set;}
		public List<CutLine> Lines {get;set;} = new List<CutLine>();
		public bool onSheet {get;set;}
		public bool isEndPanel {get;set;}
		private long p_sq;
		public long Parts_Sq {
			get {
				return this.p_sq;
			}
			set {
				this.p_sq = value;
			}
		}
		
		public double Filling {
			get {
				// Each area is divided by 1000 as a long before the division, so values are
				// truncated to whole thousands: Parts_Sq 2500 and F_SQ 4000 give 2/4 = 0.5.
				return (double)(this.Parts_Sq/1000)/(double)(this.F_SQ/1000);
			}
		}

		/// <summary>
		/// Starts at 1 so Filling has a non-zero denominator before the full constructor sets it.
		/// </summary>
		public long F_SQ {get;set;} = 1;

		public CutLine()
		{
			
		}

		public CutLine(int length, int width,UMargins margins, CutDirection dir, bool endPanel) : base(length, width)
		{
			this.Direction = dir;
			this.Margins = margins;
			this.isEndPanel = endPanel;
			// Length loses W1+W2 and width loses L1+L2, and the space starts at (L1, W1): a
			// 2800x2070 panel with all margins 10 gives 2780x2050 at (10,10).
			this.AvailableSpace = new CutPanel(this.L-(this.Margins.W1 + this.Margins.W2), this.W-(this.Margins.L1 + this.Margins.L2), new Vector2Int(this.Margins.L1, this.Margins.W1));
			
			// Same usable area as AvailableSpace, used as the denominator of Filling.
			this.F_SQ = ((this.L-(this.Margins.W1 + this.Margins.W2))*(this.W-(this.Margins.L1 + this.Margins.L2)));

			// A horizontal line trims only the leading width margin L1 from Rest; a vertical line
			// trims only W1 from the length.
			if(this.Direction == CutDirection.HORZ) {
				this.Rest = new CutPanel(this.L, this.W-this._margins.L1, new Vector2Int(this.Margins.L1, this.Margins.W1));
			} else {
				this.Rest = new CutPanel(this.L-this._margins.W1, this.W, new Vector2Int(this.Margins.L1, this.Margins.W1));
			}
		}
		/// <summary>
		/// Adds the area here and then recursively to each ancestor, so the root BasePanel holds
		/// the total that CutSheet.Parts_Sq reports.
		/// </summary>
		public void Plus_Sq(long Sq)
		{
			this.Parts_Sq+=Sq;
			if(this.Parent != null) {
				this.Parent.Plus_Sq(Sq);
			}
		}
	}

	public class Cut_Part : CutPanel
	{
		public bool Turn;
		public int iD_in_Order;

		public Cut_Part(int length, int width, bool turn, int index) : base(length, width)
		{
			this.Turn = turn;
			this.iD_in_Order = index;
		}
	}
	public class CPart : CutPanel
	{
		public int Qty;
		public int Plased;
		public bool Turn;
		public int iD_in_Order;

		public CPart(int length, int width, bool turn, int qty, int index) : base(length, width)
		{
			this.Turn = turn;
			this.Qty = qty;
			this.iD_in_Order = index;
		}
	}

	public class UMargins
	{ 
		public int L1 {get;set;}
		public int L2 {get;set;}
		public int W1 {get;set;}
		public int W2 {get;set;}

		public UMargins()
		{
			
		}

		/// <summary>
		/// Applies the same margin to all four sides.
		/// </summary>
		public UMargins(int margin) : this(margin, margin, margin, margin)
		{
			
		}

		public UMargins(int L_1, int L_2, int W_1, int W_2)
		{
			this.L1 = L_1;
			this.L2 = L_2;
			this.W1 = W_1;
			this.W2 = W_2;
		}
	}

	public class CutParameters
	{
        public int LL;
        public int LW;
        public int B;
        
        public UMargins Margins;
        
        public bool Sable;
        public int Sable_Size;

        public CutAlgoritm ALG;

        public CutParameters(int ListLength, int ListWidth, int Blade, UMargins margins, CutAlgoritm Alg)
        {
            this.LL = ListLength;
            this.LW = ListWidth;
            this.B = Blade;
            this.Margins = margins;
            // Sable always starts false, and Sable_Size keeps its default of 0.
            this.Sable = false;
            this.ALG = Alg;
        }
	}
}
