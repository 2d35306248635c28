/*
 * Builds every language's phrase dictionary once, in the static constructor, with English as the
 * base. English is LNG_TEMP's English with LNG_ENG entries overriding it. Every other language
 * starts as a copy of that English set and is then filled with its own phrases.
 */
using System.Collections.Generic;

public static partial class Languages {

	// Фразы: LNG_RUS, LNG_TEMP (Temp_lng.cs), LNG_ENG
	static Languages() {
		// ENG_ has to be complete before any Fill call, because Fill copies it as the base for
		// each later language.
		ENG_ = new Dictionary<string, string>(LNG_TEMP.ENG_);
		foreach (KeyValuePair<string, string> p in LNG_ENG.ENG_) ENG_[p.Key] = p.Value;

		// LNG_RUS entries replace the filled ones even when empty, since only Fill skips empty
		// values.
		RUS_ = Fill(LNG_TEMP.RUS_);
		foreach (KeyValuePair<string, string> p in LNG_RUS.RUS_) RUS_[p.Key] = p.Value;

		POR_ = Fill(LNG_TEMP.POR_);
		SPN_ = Fill(LNG_TEMP.SPA_);
		IZR_ = Fill(LNG_TEMP.HEB_);
		GER_ = Fill(LNG_TEMP.GER_);
		TRK_ = Fill(LNG_TEMP.TUR_);
		FRN_ = Fill(LNG_TEMP.FRA_);
		CZH_ = Fill(LNG_TEMP.CZE_);
		BLG_ = Fill(LNG_TEMP.BUL_);
		HOL_ = Fill(LNG_TEMP.NLD_);
		UZB_ = Fill(LNG_TEMP.UZB_);
		UKR_ = Fill(LNG_TEMP.UKR_);
		ARM_ = Fill(LNG_TEMP.ARM_);
		POL_ = Fill(LNG_TEMP.POL_);
		ITL_ = Fill(LNG_TEMP.ITA_);
		IRN_ = Fill(LNG_TEMP.FAR_);
		HNG = Fill(LNG_TEMP.HUN_);
		// Сербского нет: английский
		SRB_ = ENG_;
	}

	// Язык с английскими фразами там, где своих нет
	static Dictionary<string, string> Fill(Dictionary<string, string> phrases) {
		// A key that is missing or empty in the language keeps its English phrase. For example, a
		// German entry with an empty value still shows the English text.
		Dictionary<string, string> d = new Dictionary<string, string>(ENG_);
		foreach (KeyValuePair<string, string> p in phrases) if (!string.IsNullOrEmpty(p.Value)) d[p.Key] = p.Value;
		return d;
	}
}
