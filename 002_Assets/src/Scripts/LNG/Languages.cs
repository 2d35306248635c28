/*
 * Looks up a display phrase by key for a three-letter language code. It falls back to the English
 * table when the chosen table lacks the key or holds an empty value. Codes not listed in the
 * switch, null included, keep the English table.
 */
using System.Collections.Generic;

public static class LNG
{
    /// <summary>
    /// Получить фразу из языков с проверкой ключа в английском
    /// </summary>
    /// <param name="key">Ключ по которому получим фразу</param>
    /// <param name="Lng">Тип языка</param>
    /// <returns></returns>
    public static string GetPhrase(string key, string Lng)
    {
        string answer = "";
        //Ключи из основного, если нет ключа в других.
        Dictionary<string, string> dLanguages = Languages.ENG_;

        //Языки
        Dictionary<string, string> curLanguages = Languages.ENG_;

        // Some codes differ from the names of the tables they select: NED uses HOL_, CHZ uses
        // CZH_, and HNG uses HNG without the trailing underscore.
        switch (Lng)
        {
            case "RUS":
                curLanguages = Languages.RUS_;
                break;

            case "ENG":
                curLanguages = Languages.ENG_;
                break;

            case "POR":
                curLanguages = Languages.POR_;
                break;
				
			case "SPN":
                curLanguages = Languages.SPN_;
                break;

			case "GER":
                curLanguages = Languages.GER_;
                break;
				
			case "FRN":
                curLanguages = Languages.FRN_;
                break;
				
			case "NED":
                curLanguages = Languages.HOL_;
                break;
				
			case "CHZ":
                curLanguages = Languages.CZH_;
                break;
				
			case "BLG":
                curLanguages = Languages.BLG_;
                break;
				
			case "TRK":
                curLanguages = Languages.TRK_;
                break;
				
			case "IZR":
                curLanguages = Languages.IZR_;
                break;
				
			case "UZB":
                curLanguages = Languages.UZB_;
                break;
				
			case "UKR":
                curLanguages = Languages.UKR_;
                break;
				
			case "POL":
                curLanguages = Languages.POL_;
                break;
				
			case "ARM":
                curLanguages = Languages.ARM_;
                break;
				
			case "ITL":
                curLanguages = Languages.ITL_;
                break;
      case "IRN":
                curLanguages = Languages.IRN_;
                break;

      case "HNG":
                curLanguages = Languages.HNG;
                break;

			case "SRB":
                curLanguages = Languages.SRB_;
                break;
		}


        //Если нет переменной в текущемо - записываем их основного
        //Если язык не английский - работает
        if (!curLanguages.TryGetValue(key, out answer) || string.IsNullOrEmpty(answer))
        {
            // TryGetValue sets answer to null when the key is missing, so the initial empty string
            // never survives. If English lacks the key too, the method returns null.
            dLanguages.TryGetValue(key, out answer);
        }

        return answer;
    }
}
