/*
 * Shows the cutting layout one sheet or one used snip at a time, with its placed parts and
 * leftover pieces scaled into a scroll area. Start reads the shared order from the
 * GlobalParameters on the "GI" object, picks which sheet or snip to show and calls
 * DrawActiveSheet. The navigation buttons and the sheets/snips toggles change ActiveSheet and
 * redraw. DrawActiveSheet rebuilds Container from prefabs and hands each placed part to
 * PartToSheet and each NSnips entry to SnipToSheet. Both position by the shared scale ScK and the
 * order's StartPoint corner. OnDestroy stores the position in the order so the window reopens
 * there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CuttingWindowScript : MonoBehaviour {
	[SerializeField]
	private Text Header, ActiveSheetText, FirstSheetText, LastSheetText, SheetsToggleText, SnipsToggleText, ButtonLengthText, ButtonWidthText;

	[SerializeField]
	private Toggle SheetsToggle, SnipsToggle;

	[SerializeField]
	private Image BLImage, BWImage, L1E, L2E, W1E, W2E, SL1, SL2, SW1, SW2;

	[SerializeField]
	private GameObject CutScroll, Container, SheetPrefab, PartPrefab, SnipPrefab;

	[SerializeField]
	private Sprite Line, Shtrih, Slot;

	/// <summary>
	/// Encodes both modes: a positive value is a 1-based sheet number, and a value of -3 or below
	/// is the used snip number -ActiveSheet - 2 (so -3 is snip 1 and -4 is snip 2). 0 means nothing
	/// is shown.
	/// </summary>
	[SerializeField]
	private int ActiveSheet;

	[SerializeField]
	private int ActiveN_Sheet = 1;

	/// <summary>
	/// Last positions seen in each mode, kept by SheetsSnips so switching toggles returns to where
	/// the user was; they start at sheet 1 and snip 1 (-3).
	/// </summary>
	private int _activeSheet = 1, _activeSnip = -3;

	private GlobalParameters GP;
	private WindowsManager WM;

	private int MaxSheetLength = 2500, MaxSheetWidth = 1800;
	/// <summary>
	/// Uniform scale applied to Container by the zoom buttons; it starts at 1 and moves in steps of
	/// 0.2.
	/// </summary>
	private float zoom = 1f;

	private bool ButtonLClicked, ButtonWClicked;
	/// <summary>
	/// ScK is pixels per order unit from GetScK; r and r2 are the flash timers for the length and
	/// width highlights, advanced in Update.
	/// </summary>
	private float ScK, r, r2;

	/// <summary>
	/// The sheet object currently drawn in Container, recreated on each DrawActiveSheet call.
	/// </summary>
	private GameObject List;

	void Start() {
		GP = GameObject.Find("GI").GetComponent<GlobalParameters>();
		WM = GameObject.Find("GI").GetComponent<WindowsManager>();
		gameObject.name = "CutWindow";
		Localization();
		// A saved position is kept only while in range: a sheet number up to SheetCount, or a snip
		// ordinal up to UsedSnipsCount. Otherwise it falls back to 0 and is resolved below. For
		// example, a saved -5 with UsedSnipsCount 2 gives ordinal 3, which exceeds 2, so it
		// becomes 0.
		ActiveSheet = (GP.order.parameters.ActiveSheet <= GP.order.SheetCount && GP.order.parameters.ActiveSheet * -1 - 2 <= GP.order.UsedSnipsCount) ? GP.order.parameters.ActiveSheet : 0;

		if (GP.order.UsedSnipsCount > 0) {
			SnipsToggle.interactable = true;
		}

		if (GP.order.SheetCount > 0) {
			SheetsToggle.interactable = true;
		}

		if (ActiveSheet > 0) {

			SheetsToggle.isOn = true;

			ActiveSheetText.text = ActiveSheet.ToString();
			FirstSheetText.text = "1";
			LastSheetText.text = GP.order.SheetCount.ToString();
		} else if (ActiveSheet < 0) {

			ActiveSheetText.text = ((ActiveSheet * -1) - 2).ToString();
			SnipsToggle.isOn = true;

			FirstSheetText.text = "1";
			LastSheetText.text = GP.order.UsedSnipsCount.ToString();
		}

		// With no valid saved position, sheets take priority. Snips are used only when there are
		// no sheets and some snip has nCutted above zero, starting at snip 1 (-3).
		if (ActiveSheet == 0) {
			if (GP.order.SheetCount > 0) {
				ActiveSheet = 1;

				ActiveSheetText.text = ActiveSheet.ToString();

				FirstSheetText.text = "1";
				LastSheetText.text = GP.order.SheetCount.ToString();
			} else if (GP.order.UsedSnipsCount > 0) {
				for (int iS = 0; iS < GP.order.Snips.Count; iS++) {
					if (GP.order.Snips[iS].nCutted > 0) {
						ActiveSheet = -3;
						ActiveSheetText.text = ((ActiveSheet * -1) - 2).ToString();

						FirstSheetText.text = "1";
						LastSheetText.text = GP.order.UsedSnipsCount.ToString();
						SnipsToggle.isOn = true;

						// Setting iS to the count ends the loop after the first cut snip is found.
						iS = GP.order.Snips.Count;
					}
				}

			}
		}

		int[] m = Sk_Utils.GetMaxLengthAndWidth(GP.order);
		MaxSheetLength = Mathf.RoundToInt(m[0]);
		MaxSheetWidth = Mathf.RoundToInt(m[1]);

		ScK = GetScK();
		// Nothing is drawn when neither branch above found a sheet or a cut snip.
		if (ActiveSheet != 0)
			DrawActiveSheet(ActiveSheet);

	}


	/** Localization functions */
	void Localization() {
		string t;
		GP.Lng_.TryGetValue("k_cutting", out t);
		Header.text = t;

		GP.Lng_.TryGetValue("k_sheets", out t);
		SheetsToggleText.text = t;
		GP.Lng_.TryGetValue("k_snips", out t);
		SnipsToggleText.text = t;
	}

	/// <summary>
	/// Returns the pixels-per-unit scale that fits the full sheet inside the scroll area with a 50
	/// px margin, using the length fit unless it exceeds the width fit by more than 0.001. For
	/// example, a 1050x700 area and a 2500x1800 sheet give 0.4 and about 0.361, so 0.361 is used.
	/// Snips are drawn with this same sheet-based scale.
	/// </summary>
	float GetScK() {
		float ScK;
		float ScK_L = (CutScroll.GetComponent<RectTransform>().rect.width - 50) / GP.order.parameters.ListLength_U;
		float ScK_W = (CutScroll.GetComponent<RectTransform>().rect.height - 50) / GP.order.parameters.ListWidth_U;

		if ((ScK_L - ScK_W) <= 0.001f)
			ScK = ScK_L;
		else
			ScK = ScK_W;
		return ScK;
	}

	/// <summary>
	/// Rebuilds Container for position AS. A positive AS draws that sheet with the parts whose
	/// Coords.list equals AS, and AS below -1 draws a snip. AS values of 0 and -1 draw nothing and
	/// leave the old content.
	/// </summary>
	void DrawActiveSheet(int AS) {
		if (AS > 0) {
			ActiveSheetText.text = AS.ToString();
			//clear parts on sheet
			int childs = Container.transform.childCount;
			for (int c = 0; c < childs; c++) {
				DestroyImmediate(Container.transform.GetChild(0).gameObject);
			}

			ScK = GetScK();

			List = Instantiate(SheetPrefab);
			List.name = "list" + AS;
			List.transform.SetParent(Container.transform, false);

			// Find by name picks up the label inside the sheet just instantiated; renaming it at
			// once frees the name so the next Find resolves to the next new label.
			GameObject ListText = GameObject.Find("ListText");
			ListText.name = "listtext" + AS;
			ListText.GetComponent<Text>().text = GP.order.parameters._ListLength + "X" + GP.order.parameters._ListWidth + " - " + AS + " (" + GP.order.SheetCount + ")";

			// Centers the sheet horizontally: X1max is half of the scroll width left after the
			// scaled sheet length, and the top edge sits 40 px below the top.
			float X1max = (CutScroll.GetComponent<RectTransform>().rect.width - GP.order.parameters.ListLength_U * ScK) / 2;

			List.GetComponent<RectTransform>().offsetMax = new Vector2(X1max + GP.order.parameters.ListLength_U * ScK, -40);
			List.GetComponent<RectTransform>().offsetMin = new Vector2(X1max, -GP.order.parameters.ListWidth_U * ScK - 40);

			//draw parts
			for (int i = 0; i < GP.order.Parts.Count; i++) {
				for (int c = 0; c < GP.order.Parts[i].Amount; c++) {
					if (GP.order.Parts[i].Coords[c].list == AS) {
						PartToSheet(i, c, List);
					}
				}
			}

			//draw second squares
			for (int i = 0; i < GP.order.NSnips.Count; i++) {
				if (GP.order.NSnips[i].list == AS) {
					SnipToSheet(i, List);
				}

			}
		} else if (AS < -1) {
			// iAS is a 1-based ordinal over all cut snip copies, not an index into Snips.
			int iAS = AS * -1 - 2;
			ActiveSheetText.text = ((AS * -1) - 2).ToString();
			int childs = Container.transform.childCount;
			for (int c = 0; c < childs; c++) {
				DestroyImmediate(Container.transform.GetChild(0).gameObject);
			}

			ScK = GetScK();

			List = Instantiate(SheetPrefab);
			List.name = "list" + AS;
			List.transform.SetParent(Container.transform, false);

			GameObject ListText = GameObject.Find("ListText");
			ListText.name = "listtext" + AS;
			int sum_nless = 0, aSnipNew = -1, aSnipNew2 = -1;
			// Walks Snips, adding up nCutted until the running total reaches iAS. aSnipNew becomes
			// the Snips index and aSnipNew2 the 1-based copy within it. For example, nCutted [2,
			// 0, 3] with iAS 4: snip 0 adds 2, snip 1 is skipped, and snip 2 reaches 5 ≥ 4, giving
			// aSnipNew 2 and aSnipNew2 2. iAS must not exceed the sum of nCutted.
			for (int i = 0; i < GP.order.Snips.Count; i++) {
				if (GP.order.Snips[i].nCutted > 0 && (GP.order.Snips[i].nCutted + sum_nless) < iAS) {
					sum_nless += GP.order.Snips[i].nCutted;
				} else if (GP.order.Snips[i].nCutted > 0 && (GP.order.Snips[i].nCutted + sum_nless) >= iAS) {
					aSnipNew = i;
					aSnipNew2 = iAS - sum_nless;
					i = GP.order.Snips.Count;
				}

			}
			ListText.GetComponent<Text>().text = GP.order.Snips[aSnipNew]._length + "X" + GP.order.Snips[aSnipNew]._width + " - " + aSnipNew2 + " (" + GP.order.Snips[aSnipNew].nCutted + ")";

			float X1max = (CutScroll.GetComponent<RectTransform>().rect.width - GP.order.Snips[aSnipNew].Length_U * ScK) / 2;

			List.GetComponent<RectTransform>().offsetMax = new Vector2(X1max + GP.order.Snips[aSnipNew].Length_U * ScK, -40);
			List.GetComponent<RectTransform>().offsetMin = new Vector2(X1max, -GP.order.Snips[aSnipNew].Width_U * ScK - 40);

			for (int i = 0; i < GP.order.Parts.Count; i++) {
				for (int o = 0; o < GP.order.Parts[i].Amount; o++) {
					// Part coordinates encode a snip as -index - 2 of Snips plus the copy number
					// in nlist, unlike ActiveSheet, which encodes the ordinal across all snips.
					if ((GP.order.Parts[i].Coords[o].list * -1 - 2) == aSnipNew && GP.order.Parts[i].Coords[o].nlist == aSnipNew2) {
						PartToSheet(i, o, List);
					}
				}
			}

			//draw second squares
			for (int i = 0; i < GP.order.NSnips.Count; i++) {
				if (((GP.order.NSnips[i].list * -1) - 2) == aSnipNew && GP.order.NSnips[i].nlist == aSnipNew2) {
					SnipToSheet(i, List);
				}
			}
		}
	}

	/// <summary>
	/// Zoom has no upper bound here.
	/// </summary>
	public void ZoomPlus() {
		//Zoom plus
		zoom = zoom + 0.2f;
		Container.transform.localScale = new Vector3((float)zoom, (float)zoom, (float)zoom);
	}

	public void ZoomMinus() {
		zoom = zoom - 0.2f;
		// Clamps at 0.8, so one step down from 1 is the lowest reachable zoom.
		if ((zoom - 0.8f) <= 0) {
			zoom = 0.8f;
		}
		Container.transform.localScale = new Vector3((float)zoom, (float)zoom, (float)zoom);
	}

	/// <summary>
	/// Swaps the captions of the length and width buttons and both pairs of edge and slot sprites
	/// (L/W E and SL/SW), then flashes both highlights.
	/// </summary>
	public void ChangeSizes() {
		string tmpText = ButtonLengthText.text;
		ButtonLengthText.text = ButtonWidthText.text;
		ButtonWidthText.text = tmpText;

		Sprite tmpS1 = L1E.sprite, tmpS2 = L2E.sprite;
		L1E.sprite = W1E.sprite;
		L2E.sprite = W2E.sprite;
		W1E.sprite = tmpS1;
		W2E.sprite = tmpS2;

		Sprite tmpSS1 = SL1.sprite, tmpSS2 = SL2.sprite;
		SL1.sprite = SW1.sprite;
		SL2.sprite = SW2.sprite;
		SW1.sprite = tmpSS1;
		SW2.sprite = tmpSS2;

		ButtonLClick();
		ButtonWClick();
	}

	/// <summary>
	/// Creates copy co of Parts[id] under List, sizes and positions it in pixels from its unit
	/// coordinates and ScK, labels it and hands it to its PartCutScript.
	/// </summary>
	void PartToSheet(int id, int co, GameObject List) {
		int minL1 = 120, minW1 = 120;

		GameObject Part = Instantiate(PartPrefab);
		Part.name = "part_" + id + "_" + co;
		Part.transform.SetParent(List.transform, false);

		// As with the sheet label, each Find picks the child of the part just created, and
		// renaming it frees the name for the next part.
		GameObject length1Text = GameObject.Find("lengthText");
		length1Text.name = "lengthPartText_" + id + "_" + co;

		GameObject width1Text = GameObject.Find("widthText");
		width1Text.name = "widthPartText_" + id + "_" + co;

		GameObject HNText = GameObject.Find("HNText");
		HNText.name = "HNPartText_" + id + "_" + co;

		GameObject VNText = GameObject.Find("VNText");
		VNText.name = "VNPartText_" + id + "_" + co;

		int X = GP.order.Parts[id].Coords[co].X;
		int Y = GP.order.Parts[id].Coords[co].Y;
		int PartLength_U, PartWidth_U;
		string PartLength, PartWidth;

		// A turned part is drawn with length and width swapped, both in unit sizes and in label
		// strings.
		if (GP.order.Parts[id].Coords[co].isTurn) {
			PartLength_U = GP.order.Parts[id].Width_U;
			PartWidth_U = GP.order.Parts[id].Length_U;

			PartLength = GP.order.Parts[id]._width;
			PartWidth = GP.order.Parts[id]._length;
		} else {
			PartLength_U = GP.order.Parts[id].Length_U;
			PartWidth_U = GP.order.Parts[id].Width_U;

			PartLength = GP.order.Parts[id]._length;
			PartWidth = GP.order.Parts[id]._width;
		}

		int SnLength_U, SnWidth_U;
		// The mirrored start points need the size of the surface the part sits on: a negative list
		// means Snips[-list - 2], otherwise the full sheet.
		if(GP.order.Parts[id].Coords[co].list < 0) {
			SnLength_U = GP.order.Snips[(GP.order.Parts[id].Coords[co].list * -1) - 2].Length_U;
			SnWidth_U = GP.order.Snips[(GP.order.Parts[id].Coords[co].list * -1) - 2].Width_U;
		} else {
			SnLength_U = GP.order.parameters.ListLength_U;
			SnWidth_U = GP.order.parameters.ListWidth_U; 
		}

		// StartPoint picks the corner that X and Y are measured from: 1 top-left, 2 bottom-left, 3
		// top-right and 4 bottom-right, with y offsets negative downward from the top. For
		// example, StartPoint 3 with surface length 2500, X 100, part length 500 and ScK 0.4 gives
		// a right edge of 960 and a left edge of 760. Any other value keeps the prefab's offsets.
		switch (GP.order.parameters.StartPoint) {
			case 1: 
				Part.GetComponent<RectTransform>().offsetMax = new Vector2(PartLength_U * ScK + X * ScK, - Y*ScK);
				Part.GetComponent<RectTransform>().offsetMin = new Vector2(X * ScK , -PartWidth_U * ScK - Y * ScK);
				break;
			case 2: 
				Part.GetComponent<RectTransform>().offsetMax = new Vector2((PartLength_U + X) * ScK, (-SnWidth_U + Y + PartWidth_U) * ScK);
				Part.GetComponent<RectTransform>().offsetMin = new Vector2(X * ScK , -SnWidth_U * ScK + Y * ScK);
				break;
			case 3: 
				Part.GetComponent<RectTransform>().offsetMax = new Vector2((SnLength_U - X) * ScK, -Y * ScK);
				Part.GetComponent<RectTransform>().offsetMin = new Vector2((SnLength_U - X - PartLength_U) * ScK, (-PartWidth_U-Y) * ScK);
				break;
			case 4: 
				Part.GetComponent<RectTransform>().offsetMax = new Vector2((SnLength_U - X) * ScK, (-SnWidth_U + Y + PartWidth_U) * ScK);
				Part.GetComponent<RectTransform>().offsetMin = new Vector2((SnLength_U - X - PartLength_U) * ScK, (-SnWidth_U + Y) * ScK);
				break;
		}

		length1Text.GetComponent<Text>().text = PartLength;
		// Sets the width label's left offset to minus the scaled part width, keeping its existing
		// bottom offset.
		width1Text.GetComponent<RectTransform>().offsetMin = new Vector2(-PartWidth_U * ScK, width1Text.GetComponent<RectTransform>().offsetMin.y);
		width1Text.GetComponent<Text>().text = PartWidth;

		// Thresholds are in order units, not pixels. A part at least 120 by 120 keeps the prefab
		// font sizes with its number on HNText, while smaller sides shrink fonts. A part short in
		// length but wide enough moves its number to VNText.
		if (((int)PartLength_U) >= minL1 && ((int)PartWidth_U) >= minW1) {
			length1Text.GetComponent<Text>().text = PartLength + "";
			width1Text.GetComponent<Text>().text = PartWidth + "";
			HNText.GetComponent<Text>().text = "N " + GP.order.Parts[id].Npart;
			VNText.GetComponent<Text>().text = "";
		} else if (((int)PartLength_U) >= minL1 && ((int)PartWidth_U) < minW1) {
			length1Text.GetComponent<Text>().fontSize = 12;
			width1Text.GetComponent<Text>().fontSize = 8;
			HNText.GetComponent<Text>().fontSize = 9;
			VNText.GetComponent<Text>().fontSize = 9;

			length1Text.GetComponent<Text>().text = PartLength + "";
			width1Text.GetComponent<Text>().text = PartWidth + "";
			HNText.GetComponent<Text>().text = "N " + GP.order.Parts[id].Npart;
			VNText.GetComponent<Text>().text = "";
		} else if (((int)PartLength_U) < minL1 && ((int)PartWidth_U) >= minW1) {

			length1Text.GetComponent<Text>().fontSize = 8;
			width1Text.GetComponent<Text>().fontSize = 12;
			HNText.GetComponent<Text>().fontSize = 9;
			VNText.GetComponent<Text>().fontSize = 9;

			length1Text.GetComponent<Text>().text = PartLength + "";
			width1Text.GetComponent<Text>().text = PartWidth + "";
			HNText.GetComponent<Text>().text = "";
			VNText.GetComponent<Text>().text = "N " + GP.order.Parts[id].Npart;
		} else if (((int)PartLength_U) < minL1 && ((int)PartWidth_U) < minW1) {

			length1Text.GetComponent<Text>().fontSize = 8;
			width1Text.GetComponent<Text>().fontSize = 8;
			HNText.GetComponent<Text>().fontSize = 8;
			VNText.GetComponent<Text>().fontSize = 10;

			length1Text.GetComponent<Text>().text = PartLength + "";
			width1Text.GetComponent<Text>().text = PartWidth + "";
			HNText.GetComponent<Text>().text = "N" + GP.order.Parts[id].Npart;
			VNText.GetComponent<Text>().text = "";
		}

		if (GP.order.parameters.ColorON) {
			Part.GetComponent<Image>().color = GP.order.Parts[id].color;
		}

		Part.GetComponent<PartCutScript>().iPart = id;
		Part.GetComponent<PartCutScript>().coPart = co;
		Part.GetComponent<PartCutScript>().onDraw(id, co);

	}

	/// <summary>
	/// Draws leftover piece NSnips[io] under list with the same StartPoint corner rules as
	/// PartToSheet, and refreshes its size strings.
	/// </summary>
	void SnipToSheet(int io, GameObject list) {

		float minSnL1 = 99f, minSnW1 = 99f;
		int SnL_u = GP.order.NSnips[io].Length_U;
		int SnW_u = GP.order.NSnips[io].Width_U;

		int X = GP.order.NSnips[io].X;
		int Y = GP.order.NSnips[io].Y;
		GameObject Snip = Instantiate(SnipPrefab);
		Snip.name = "snip" + io;
		Snip.transform.SetParent(list.transform, false);
		int snLength_U, snWidth_U;
		if (GP.order.NSnips[io].list < 0) {
			int snip = (GP.order.NSnips[io].list * - 1) - 2;
			snLength_U = GP.order.Snips[snip].Length_U;
			snWidth_U = GP.order.Snips[snip].Width_U;
		} else {
			snLength_U = GP.order.parameters.ListLength_U;
			snWidth_U = GP.order.parameters.ListWidth_U;
		}

		switch (GP.order.parameters.StartPoint) {
			case 1: 
				Snip.GetComponent<RectTransform>().offsetMax = new Vector2(SnL_u * ScK + X * ScK, -Y*ScK);
				Snip.GetComponent<RectTransform>().offsetMin = new Vector2(X * ScK , -SnW_u * ScK - Y * ScK);
				break;
			case 2: 
				Snip.GetComponent<RectTransform>().offsetMax = new Vector2((SnL_u + X) * ScK, (-snWidth_U + Y + SnW_u) * ScK);
				Snip.GetComponent<RectTransform>().offsetMin = new Vector2(X * ScK , -snWidth_U * ScK + Y * ScK);
				break;
			case 3: 
				Snip.GetComponent<RectTransform>().offsetMax = new Vector2((snLength_U - X) * ScK, -Y * ScK);
				Snip.GetComponent<RectTransform>().offsetMin = new Vector2((snLength_U - X - SnL_u) * ScK, (-SnW_u-Y) * ScK);
				break;
			case 4: 
				Snip.GetComponent<RectTransform>().offsetMax = new Vector2((snLength_U - X) * ScK, (-snWidth_U + Y + SnW_u) * ScK);
				Snip.GetComponent<RectTransform>().offsetMin = new Vector2((snLength_U - X - SnL_u) * ScK, (-snWidth_U + Y) * ScK);
				break;
		}

		GameObject snipFon = GameObject.Find("SnipPrefabFon");
		snipFon.name = "snipFon" + io;

		GameObject snLengthText = GameObject.Find("SlengthText");
		snLengthText.name = "lengthsnipText" + io;

		GameObject swidthText = GameObject.Find("SwidthText");
		swidthText.name = "widthsnipText" + io;

		swidthText.GetComponent<RectTransform>().offsetMin = new Vector2(-SnW_u * ScK, swidthText.GetComponent<RectTransform>().offsetMin.y);

		// Writes the formatted size strings back into the shared order data, in the order's units,
		// each time the piece is drawn.
		GP.order.NSnips[io]._length = Sk_Utils.GetSize_from_U(GP.order.NSnips[io].Length_U, GP.order.parameters.Units);
		GP.order.NSnips[io]._width = Sk_Utils.GetSize_from_U(GP.order.NSnips[io].Width_U, GP.order.parameters.Units);
		// Sizes are shown only when both dimensions exceed 99 units; a dimension of exactly 99
		// matches no branch and leaves the prefab's text.
		if (SnL_u > minSnL1 && SnW_u > minSnW1) {
			snLengthText.GetComponent<Text>().text = GP.order.NSnips[io]._length;
			swidthText.GetComponent<Text>().text = GP.order.NSnips[io]._width;
		} else if (SnL_u > minSnL1 && SnW_u < minSnW1) {
			snLengthText.GetComponent<Text>().text = "";
			swidthText.GetComponent<Text>().text = "";
		} else if (SnL_u < minSnL1 && SnW_u > minSnW1) {
			snLengthText.GetComponent<Text>().text = "";
			swidthText.GetComponent<Text>().text = "";
		} else if (SnL_u < minSnL1 && SnW_u < minSnW1) {
			snLengthText.GetComponent<Text>().text = "";
			swidthText.GetComponent<Text>().text = "";
		}

	}

	/// <summary>
	/// Moves one step forward in the current mode, stopping at the last sheet or snip. For snips,
	/// forward means more negative: -3 to -4 is snip 1 to 2.
	/// </summary>
	public void ForwardSheetClick() {
		if (ActiveSheet > 0 && ActiveSheet < GP.order.SheetCount) {
			ActiveSheet = ActiveSheet + 1;
			DrawActiveSheet(ActiveSheet);
		} else if (ActiveSheet < -2 && ActiveSheet * -1 - 2 < GP.order.UsedSnipsCount) {
			ActiveSheet = ActiveSheet - 1;
			DrawActiveSheet(ActiveSheet);
		}
	}

	public void LastSheetClick() {
		if (ActiveSheet > 0) {
			ActiveSheet = GP.order.SheetCount;
			DrawActiveSheet(ActiveSheet);
		} else if (ActiveSheet < -2) {
			// The last snip ordinal n is encoded as -n - 2, e.g. 3 used snips give -5.
			ActiveSheet = GP.order.UsedSnipsCount * -1 - 2;
			DrawActiveSheet(ActiveSheet);
		}
	}

	/// <summary>
	/// Steps back with a floor of sheet 1 or snip 1 (-3). The two ifs cannot both fire, because the
	/// first leaves ActiveSheet at 1 or more.
	/// </summary>
	public void BackSheetClick() {
		if (ActiveSheet > 0) {
			ActiveSheet = ActiveSheet - 1;
			if (ActiveSheet < 1) {
				ActiveSheet = 1;
			}
			DrawActiveSheet(ActiveSheet);
		}

		if (ActiveSheet < -3) {
			ActiveSheet = ActiveSheet + 1;
			DrawActiveSheet(ActiveSheet);
		}
	}

	public void FirstSheetClick() {
		if (ActiveSheet > 0) {
			ActiveSheet = 1;
			DrawActiveSheet(ActiveSheet);
		}

		if (ActiveSheet < -2) {
			ActiveSheet = -3;
			DrawActiveSheet(ActiveSheet);
		}
	}

	/// <summary>
	/// Handler for the sheets/snips toggles: saves the position of the mode being left and restores
	/// the stored one for the mode entered. With no sheets, the sheets toggle is switched off and
	/// disabled instead.
	/// </summary>
	public void SheetsSnips() {
		if (SheetsToggle.isOn) {
			if (ActiveSheet < 0) {
				_activeSnip = ActiveSheet;
			}
			if (GP.order.SheetCount > 0) {
				ActiveSheet = _activeSheet;
				ActiveSheetText.text = ActiveSheet.ToString();
				FirstSheetText.text = "1";
				LastSheetText.text = GP.order.SheetCount.ToString();
				DrawActiveSheet(ActiveSheet);
			} else {
				SheetsToggle.isOn = false;
				SheetsToggle.interactable = false;
			}
		} else if (SnipsToggle.isOn) {
			if (ActiveSheet > 0) {
				_activeSheet = ActiveSheet;
			}
			if (GP.order.UsedSnipsCount > 0) {
				ActiveSheet = _activeSnip;
				ActiveSheetText.text = ((ActiveSheet * -1) - 2).ToString();
				FirstSheetText.text = "1";
				LastSheetText.text = GP.order.UsedSnipsCount.ToString();
				DrawActiveSheet(ActiveSheet);
			}
		}
	}

	/// <summary>
	/// Starts the length flash: every element tied to length turns red, and Update fades it back.
	/// </summary>
	public void ButtonLClick() {
		ButtonLClicked = true;
		BLImage.color = Color.red;
		ButtonLengthText.color = Color.white;
		L1E.color = Color.red;
		L2E.color = Color.red;
		SL1.color = Color.red;
		SL2.color = Color.red;
		r = 0;
	}

	public void ButtonWClick() {
		ButtonWClicked = true;
		BWImage.color = Color.red;
		ButtonWidthText.color = Color.white;
		W1E.color = Color.red;
		W2E.color = Color.red;
		SW1.color = Color.red;
		SW2.color = Color.red;
		r2 = 0;
	}

	/// <summary>
	/// Each flash stays red while its timer rises from 0 to 0.5 at 0.75 per second (about 0.67 s).
	/// It then jumps to (1, 0.5, 0.5) and fades toward white while the caption darkens. At 0.9
	/// (about 1.2 s) it resets to white with black text and stops.
	/// </summary>
	void Update() {
		if (ButtonLClicked) {
			r = r + Time.deltaTime * 0.75f;
			if (r >= 0.5f) {
				Color myColor = new Color(1, r, r, 1);
				BLImage.color = myColor;
				L1E.color = myColor;
				L2E.color = myColor;
				SL1.color = myColor;
				SL2.color = myColor;
				ButtonLengthText.color = new Color(1 - r, 1 - r, 1 - r, 1);

				if (r >= 0.9f) {
					r = 0;
					BLImage.color = Color.white;
					L1E.color = Color.white;
					L2E.color = Color.white;
					SL1.color = Color.white;
					SL2.color = Color.white;
					ButtonLengthText.color = Color.black;
					ButtonLClicked = false;
				}
			}
		}

		if (ButtonWClicked) {
			r2 = r2 + Time.deltaTime * 0.75f;
			if (r2 >= 0.5f) {
				Color myColor = new Color(1, r2, r2, 1);
				BWImage.color = myColor;
				W1E.color = myColor;
				W2E.color = myColor;
				SW1.color = myColor;
				SW2.color = myColor;
				ButtonWidthText.color = new Color(1 - r2, 1 - r2, 1 - r2, 1);

				if (r2 >= 0.9f) {
					r2 = 0;
					BWImage.color = Color.white;
					W1E.color = Color.white;
					W2E.color = Color.white;
					SW1.color = Color.white;
					SW2.color = Color.white;
					ButtonWidthText.color = Color.black;
					ButtonWClicked = false;
				}
			}
		}
	}

	/// <summary>
	/// Stores the current position in the order so the next Start reopens it; GP is null if Start
	/// never ran.
	/// </summary>
	void OnDestroy() {
		if (GP != null)
			GP.order.parameters.ActiveSheet = ActiveSheet;
	}
}
