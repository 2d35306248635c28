using System.Collections.Generic;

public static partial class Languages {

	// Фразы: LNG_RUS, LNG_TEMP (Temp_lng.cs), LNG_ENG
	static Languages() {
		RUS_ = new Dictionary<string, string>(LNG_TEMP.RUS_);
		foreach (KeyValuePair<string, string> p in LNG_RUS.RUS_) RUS_[p.Key] = p.Value;

		ENG_ = new Dictionary<string, string>(LNG_TEMP.ENG_);
		foreach (KeyValuePair<string, string> p in LNG_ENG.ENG_) ENG_[p.Key] = p.Value;

		POR_ = LNG_TEMP.POR_;
		SPN_ = LNG_TEMP.SPA_;
		IZR_ = LNG_TEMP.HEB_;
		GER_ = LNG_TEMP.GER_;
		TRK_ = LNG_TEMP.TUR_;
		FRN_ = LNG_TEMP.FRA_;
		CZH_ = LNG_TEMP.CZE_;
		BLG_ = LNG_TEMP.BUL_;
		HOL_ = LNG_TEMP.NLD_;
		UZB_ = LNG_TEMP.UZB_;
		UKR_ = LNG_TEMP.UKR_;
		ARM_ = LNG_TEMP.ARM_;
		POL_ = LNG_TEMP.POL_;
		ITL_ = LNG_TEMP.ITA_;
		IRN_ = LNG_TEMP.FAR_;
		HNG = LNG_TEMP.HUN_;
		// Сербского нет: английский
		SRB_ = ENG_;
	}
}
