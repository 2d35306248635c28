/*
 * Holds trial-period and licensing screen texts in nineteen per-language dictionaries and returns
 * one phrase for a key and a language code. The constructor builds every table once, each with the
 * same sixteen keys, so an instance is ready as soon as it is created. GetPhrase picks a table
 * from the code and uses the English table for an unknown code. It also falls back to English for
 * a key that is missing or empty in the chosen table. Nothing changes the tables after
 * construction, so callers only read from them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;

    /// <summary>
    /// Plain class rather than a MonoBehaviour, so it is created with new instead of being attached
    /// to a GameObject.
    /// </summary>
    class TestModeLNG
    {
        /// <summary>
        /// One table per language; each field is set once in the constructor and is not reassigned
        /// afterwards.
        /// </summary>
        private Dictionary<string, string> RUS_;
        /// <summary>
        /// English table. GetPhrase uses it both as the default table and as the fallback for
        /// missing or empty entries, so it has to hold every key any caller asks for.
        /// </summary>
        private Dictionary<string, string> ENG_;
        private Dictionary<string, string> POR_;
        private Dictionary<string, string> SPN_;
        private Dictionary<string, string> GER_;
        private Dictionary<string, string> FRN_;
        private Dictionary<string, string> HOL_;
        private Dictionary<string, string> CZH_;
        private Dictionary<string, string> BLG_;
        private Dictionary<string, string> TRK_;
        private Dictionary<string, string> IZR_;
        private Dictionary<string, string> UZB_;
        private Dictionary<string, string> UKR_;
        private Dictionary<string, string> POL_;
        private Dictionary<string, string> ARM_;
        private Dictionary<string, string> ITL_;
        private Dictionary<string, string> IRN_;
        /// <summary>
        /// Unlike the other fields, this name has no trailing underscore; the code "HNG" selects
        /// it.
        /// </summary>
        private Dictionary<string, string> HNG;
        private Dictionary<string, string> SRB_;

        /// <summary>
        /// Returns the text for key in language Lng, or the English text when Lng matches none of
        /// the nineteen codes or the chosen table lacks the key or holds an empty value. Matching
        /// is case-sensitive for both arguments, so "eng" selects English only by default, and
        /// "K_BUY" finds nothing. A null Lng also leaves English selected, while a null key makes
        /// TryGetValue throw ArgumentNullException.
        /// </summary>
        public string GetPhrase(String key, String Lng)
        {
            // This initial value never survives, because the first TryGetValue always assigns ret,
            // setting it to null on a miss.
            string ret = "";
            // Default table for any code that no case matches.
            Dictionary<string, string> d = ENG_;
            Dictionary<string, string> d1 = null;
            // Fallback table, fixed to English whatever the code.
            d1 = ENG_;
            // Codes are matched exactly as written; two differ from their field names: "NED"
            // selects HOL_ and "CHZ" selects CZH_.
            switch (Lng)
            {
                case "RUS": d = RUS_; break;
                case "ENG": d = ENG_; break;
                case "POR": d = POR_; break;
                case "SPN": d = SPN_; break;
                case "GER": d = GER_; break;
                case "FRN": d = FRN_; break;
                case "NED": d = HOL_; break;
                case "CHZ": d = CZH_; break;
                case "BLG": d = BLG_; break;
                case "TRK": d = TRK_; break;
                case "IZR": d = IZR_; break;
                case "UZB": d = UZB_; break;
                case "UKR": d = UKR_; break;
                case "POL": d = POL_; break;
                case "ARM": d = ARM_; break;
                case "ITL": d = ITL_; break;
                case "IRN": d = IRN_; break;
                case "HNG": d = HNG; break;
                case "SRB": d = SRB_; break;
            }
            // Accepts the chosen table's value only when the key exists and its text is non-empty.
            // Example: GetPhrase("k_buy", "GER") returns the German entry. With "XYZ", the English
            // default is searched, and on a miss English is searched again here.
            if (!(d.TryGetValue(key, out ret) && !string.IsNullOrEmpty(ret)))
            {
                // The second lookup's result is returned unchecked, so a key absent from English
                // yields null, and an empty English value yields the empty string.
                d1.TryGetValue(key, out ret);
            }
            return ret;
        }

        /// <summary>
        /// Fills all nineteen tables in turn. Each collection initializer calls Add, so a repeated
        /// key inside one table throws ArgumentException and the object is never built. A key added
        /// to one language but not to English returns null for every other language.
        /// </summary>
        public TestModeLNG()
        {
            // RUSSIAN

            Dictionary<string, string> RUS_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO для Windows"},
            {"k_test_mode", "Пробный период"},
            {"k_licensetypes", "Доступно два вида лицензий"},
            {"k_subscription", "Годовая подписка"},
            {"k_permanent_license", "Постоянная лицензия"},
            {"k_one_year", "1 год"},
            {"k_permanent_lifetime", "Постоянная / Навсегда"},
            {"k_all_function", "Все функции"},
            {"k_two_pc", "2 компьютера"},
            {"k_three_pc", "3 компьютера"},
            {"k_month", "месяц"},
            {"k_year", "год"},
            {"k_buy", "Купить"},
            {"k_more_info", "Подробнее на  >>>  www.app-vendor.example"},
            {"k_have_license", "Если у вас уже есть Лицензионный ключ - перезапустите приложение для активации Лицензии."},
            {"k_go_to_app", "Закрыть и продолжить Пробный период"}
        };
            // Russian texts, returned for "RUS"; every value here is non-empty, so none of these
            // keys falls through to English.
            RUS_ = RUS_1;


            // ENGLISH

            Dictionary<string, string> ENG_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO for Windows"},
            {"k_test_mode", "Trial Period"},
            {"k_licensetypes", "Two types of licenses available"},
            {"k_subscription", "Annual Subscription"},
            {"k_permanent_license", "Permanent License"},
            {"k_one_year", "1 Year"},
            {"k_permanent_lifetime", "Permanent / Lifetime"},
            {"k_all_function", "All features"},
            {"k_two_pc", "2 computers"},
            {"k_three_pc", "3 computers"},
            {"k_month", "month"},
            {"k_year", "year"},
            {"k_buy", "Buy"},
            {"k_more_info", "More info at  >>>  www.app-vendor.example"},
            {"k_have_license", "If you already have a License key - restart the app and activate your License."},
            {"k_go_to_app", "Close and continue Trial Period"}
        };
            // English texts, returned for "ENG" and also for any unknown code and any key missing
            // or empty in another table. A new key therefore belongs here first.
            ENG_ = ENG_1;


            // PORTOGARL

            Dictionary<string, string> POR_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO para Windows"},
            {"k_test_mode", "Período de Teste"},
            {"k_licensetypes", "Dois tipos de licenças disponíveis"},
            {"k_subscription", "Assinatura anual"},
            {"k_permanent_license", "Licença permanente"},
            {"k_one_year", "1 ano"},
            {"k_permanent_lifetime", "Permanente / Vitalícia"},
            {"k_all_function", "Todas as funcionalidades"},
            {"k_two_pc", "2 computadores"},
            {"k_three_pc", "3 computadores"},
            {"k_month", "mês"},
            {"k_year", "ano"},
            {"k_buy", "Comprar"},
            {"k_more_info", "Mais informações em >>> www.app-vendor.example"},
            {"k_have_license", "Se você já tem uma Chave de Licença, reinicie o aplicativo para ativar a Licença."},
            {"k_go_to_app", "Fechar e continuar Período de Teste"}
        };
            // Portuguese texts, returned for "POR"; the key names must match the English ones
            // character for character, or lookups for this language fall back to English.
            POR_ = POR_1;

            // SPANISH

            Dictionary<string, string> SPN_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO para Windows"},
            {"k_test_mode", "Período de prueba"},
            {"k_licensetypes", "Dos tipos de licencias disponibles"},
            {"k_subscription", "Suscripción anual"},
            {"k_permanent_license", "Licencia permanente"},
            {"k_one_year", "1 año"},
            {"k_permanent_lifetime", "Permanente / Vitalicia"},
            {"k_all_function", "Todas las funciones"},
            {"k_two_pc", "2 computadoras"},
            {"k_three_pc", "3 computadoras"},
            {"k_month", "mes"},
            {"k_year", "año"},
            {"k_buy", "Comprar"},
            {"k_more_info", "Más información en >>> www.app-vendor.example"},
            {"k_have_license", "Si ya tienes una clave de licencia, reinicia la aplicación para activar la licencia."},
            {"k_go_to_app", "Cerrar y continuar el Período de prueba"}
        };
            // Spanish texts, returned for "SPN". Because lookups go by key, the order of entries
            // in a table has no effect.
            SPN_ = SPN_1;

            // GERMAN

            Dictionary<string, string> GER_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO für Windows"},
            {"k_test_mode", "Testzeitraum"},
            {"k_licensetypes", "Zwei Lizenztypen verfügbar"},
            {"k_subscription", "Jahresabonnement"},
            {"k_permanent_license", "Dauerlizenz"},
            {"k_one_year", "1 Jahr"},
            {"k_permanent_lifetime", "Permanent / Lebenslang"},
            {"k_all_function", "Alle Funktionen"},
            {"k_two_pc", "2 Computer"},
            {"k_three_pc", "3 Computer"},
            {"k_month", "Monat"},
            {"k_year", "Jahr"},
            {"k_buy", "Kaufen"},
            {"k_more_info", "Weitere Informationen unter >>> www.app-vendor.example"},
            {"k_have_license", "Wenn Sie bereits einen Lizenzschlüssel haben, starten Sie die Anwendung neu, um die Lizenz zu aktivieren."},
            {"k_go_to_app", "Schließen und Testzeitraum fortsetzen"}
        };
            // German texts, returned for "GER"; some values, such as k_have_license, are much
            // longer than the English ones.
            GER_ = GER_1;

            // FRENCH

            Dictionary<string, string> FRN_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO pour Windows"},
            {"k_test_mode", "Période d'essai"},
            {"k_licensetypes", "Deux types de licences disponibles"},
            {"k_subscription", "Abonnement annuel"},
            {"k_permanent_license", "Licence permanente"},
            {"k_one_year", "1 an"},
            {"k_permanent_lifetime", "Permanent / À vie"},
            {"k_all_function", "Toutes les fonctionnalités"},
            {"k_two_pc", "2 ordinateurs"},
            {"k_three_pc", "3 ordinateurs"},
            {"k_month", "mois"},
            {"k_year", "an"},
            {"k_buy", "Acheter"},
            {"k_more_info", "Plus d'infos sur >>> www.app-vendor.example"},
            {"k_have_license", "Si vous avez déjà une clé de licence, redémarrez l'application pour activer la licence."},
            {"k_go_to_app", "Fermer et continuer la période d'essai"}
        };
            // French texts, returned for "FRN". Apostrophes inside these double-quoted literals
            // need no escaping; only a double quote or a backslash would.
            FRN_ = FRN_1;

            // DUTCH

            Dictionary<string, string> HOL_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO voor Windows"},
            {"k_test_mode", "Proefperiode"},
            {"k_licensetypes", "Twee soorten licenties beschikbaar"},
            {"k_subscription", "Jaarabonnement"},
            {"k_permanent_license", "Permanente licentie"},
            {"k_one_year", "1 jaar"},
            {"k_permanent_lifetime", "Permanent / Levenslang"},
            {"k_all_function", "Alle functies"},
            {"k_two_pc", "2 computers"},
            {"k_three_pc", "3 computers"},
            {"k_month", "maand"},
            {"k_year", "jaar"},
            {"k_buy", "Kopen"},
            {"k_more_info", "Meer informatie op >>> www.app-vendor.example"},
            {"k_have_license", "Als je al een licentiesleutel hebt, start de applicatie opnieuw om de licentie te activeren."},
            {"k_go_to_app", "Sluiten en proefperiode voortzetten"}
        };
            // Dutch texts, stored in HOL_ and returned for "NED". The k_two_pc and k_three_pc
            // values are the same as the English ones, but they are still looked up here first.
            HOL_ = HOL_1;

            //CZECH

            Dictionary<string, string> CZH_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO pro Windows"},
            {"k_test_mode", "Zkušební období"},
            {"k_licensetypes", "Dostupné dva typy licencí"},
            {"k_subscription", "Roční předplatné"},
            {"k_permanent_license", "Trvalá licence"},
            {"k_one_year", "1 rok"},
            {"k_permanent_lifetime", "Trvalá / Na doživotí"},
            {"k_all_function", "Všechny funkce"},
            {"k_two_pc", "2 počítače"},
            {"k_three_pc", "3 počítače"},
            {"k_month", "měsíc"},
            {"k_year", "rok"},
            {"k_buy", "Koupit"},
            {"k_more_info", "Více informací na >>> www.app-vendor.example"},
            {"k_have_license", "Pokud již máte licenční klíč, restartujte aplikaci, abyste aktivovali licenci."},
            {"k_go_to_app", "Zavřít a pokračovat ve zkušebním období"}
        };
            // Czech texts, stored in CZH_ and returned for "CHZ", not for a code matching the
            // field name.
            CZH_ = CZH_1;

            // BULGARIAN

            Dictionary<string, string> BLG_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO за Windows"},
            {"k_test_mode", "Пробен период"},
            {"k_licensetypes", "Налични са два вида лицензи"},
            {"k_subscription", "Годишен абонамент"},
            {"k_permanent_license", "Постоянен лиценз"},
            {"k_one_year", "1 година"},
            {"k_permanent_lifetime", "Постоянен / Доживотен"},
            {"k_all_function", "Всички функции"},
            {"k_two_pc", "2 компютъра"},
            {"k_three_pc", "3 компютъра"},
            {"k_month", "месец"},
            {"k_year", "година"},
            {"k_buy", "Купи"},
            {"k_more_info", "Повече информация на >>> www.app-vendor.example"},
            {"k_have_license", "Ако вече имате лицензионен ключ, рестартирайте приложението, за да активирате лиценза."},
            {"k_go_to_app", "Затворете и продължете пробния период"}
        };
            // Bulgarian texts, returned for "BLG".
            BLG_ = BLG_1;

            // TURKISH

            Dictionary<string, string> TRK_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO for Windows"},
            {"k_test_mode", "Deneme Süresi"},
            {"k_licensetypes", "İki tür lisans mevcut"},
            {"k_subscription", "Yıllık abonelik"},
            {"k_permanent_license", "Kalıcı lisans"},
            {"k_one_year", "1 yıl"},
            {"k_permanent_lifetime", "Kalıcı / Ömür Boyu"},
            {"k_all_function", "Tüm özellikler"},
            {"k_two_pc", "2 bilgisayar"},
            {"k_three_pc", "3 bilgisayar"},
            {"k_month", "ay"},
            {"k_year", "yıl"},
            {"k_buy", "Satın Al"},
            {"k_more_info", "Daha fazla bilgi >>> www.app-vendor.example"},
            {"k_have_license", "Zaten bir lisans anahtarınız varsa, lisansı etkinleştirmek için uygulamayı yeniden başlatın."},
            {"k_go_to_app", "Kapat ve Deneme Süresine Devam Et"}
        };
            // Turkish texts, returned for "TRK"; the k_app_name value is identical to the English
            // one and is kept as its own entry.
            TRK_ = TRK_1;

            // HEBREW

            Dictionary<string, string> IZR_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO עבור Windows"},
            {"k_test_mode", "תקופת ניסיון"},
            {"k_licensetypes", "זמינים שני סוגי רישיונות"},
            {"k_subscription", "מנוי שנתי"},
            {"k_permanent_license", "רישיון קבוע"},
            {"k_one_year", "1 שנה"},
            {"k_permanent_lifetime", "קבוע / לכל החיים"},
            {"k_all_function", "כל הפונקציות"},
            {"k_two_pc", "2 מחשבים"},
            {"k_three_pc", "3 מחשבים"},
            {"k_month", "חודש"},
            {"k_year", "שנה"},
            {"k_buy", "קנה"},
            {"k_more_info", "מידע נוסף ב >>> www.app-vendor.example"},
            {"k_have_license", "אם כבר יש לך מפתח רישיון, הפעל מחדש את האפליקציה כדי להפעיל את הרישיון."},
            {"k_go_to_app", "סגור והמשך בתקופת הניסיון"}
        };
            // Hebrew texts, returned for "IZR".
            IZR_ = IZR_1;

            // UZBEK

            Dictionary<string, string> UZB_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO Windows uchun"},
            {"k_test_mode", "Sinov davri"},
            {"k_licensetypes", "Ikki turdagi litsenziyalar mavjud"},
            {"k_subscription", "Yillik obuna"},
            {"k_permanent_license", "Doimiy litsenziya"},
            {"k_one_year", "1 yil"},
            {"k_permanent_lifetime", "Doimiy / Umrbod"},
            {"k_all_function", "Barcha funksiyalar"},
            {"k_two_pc", "2 kompyuter"},
            {"k_three_pc", "3 kompyuter"},
            {"k_month", "oy"},
            {"k_year", "yil"},
            {"k_buy", "Sotib olish"},
            {"k_more_info", "Batafsil ma'lumot >>> www.app-vendor.example"},
            {"k_have_license", "Agar sizda allaqachon litsenziya kaliti mavjud bo'lsa, litsenziyani faollashtirish uchun dasturani qayta ishga tushiring."},
            {"k_go_to_app", "Yoping va Sinov davrini davom ettiring"}
        };
            // Uzbek texts, returned for "UZB"; the apostrophes in k_more_info and k_have_license
            // are ordinary characters in the string.
            UZB_ = UZB_1;

            // UKRANIAN

            Dictionary<string, string> UKR_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO для Windows"},
            {"k_test_mode", "Пробний період"},
            {"k_licensetypes", "Доступно два види ліцензій"},
            {"k_subscription", "Річна підписка"},
            {"k_permanent_license", "Постійна ліцензія"},
            {"k_one_year", "1 рік"},
            {"k_permanent_lifetime", "Постійна / Довічна"},
            {"k_all_function", "Усі функції"},
            {"k_two_pc", "2 комп'ютери"},
            {"k_three_pc", "3 комп'ютери"},
            {"k_month", "місяць"},
            {"k_year", "рік"},
            {"k_buy", "Купити"},
            {"k_more_info", "Докладніше на >>> www.app-vendor.example"},
            {"k_have_license", "Якщо у вас вже є ліцензійний ключ, перезапустіть програму для активації ліцензії."},
            {"k_go_to_app", "Закрити і продовжити пробний період"}
        };
            // Ukrainian texts, returned for "UKR".
            UKR_ = UKR_1;

            // POLAND

            Dictionary<string, string> POL_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO dla Windows"},
            {"k_test_mode", "Okres próbny"},
            {"k_licensetypes", "Dostępne są dwa rodzaje licencji"},
            {"k_subscription", "Subskrypcja roczna"},
            {"k_permanent_license", "Licencja stała"},
            {"k_one_year", "1 rok"},
            {"k_permanent_lifetime", "Stała / Dożywotnia"},
            {"k_all_function", "Wszystkie funkcje"},
            {"k_two_pc", "2 komputery"},
            {"k_three_pc", "3 komputery"},
            {"k_month", "miesiąc"},
            {"k_year", "rok"},
            {"k_buy", "Kup"},
            {"k_more_info", "Więcej informacji na >>> www.app-vendor.example"},
            {"k_have_license", "Jeśli masz już klucz licencyjny, zrestartuj aplikację, aby aktywować licencję."},
            {"k_go_to_app", "Zamknij i kontynuuj Okres próbny"}
        };
            // Polish texts, returned for "POL".
            POL_ = POL_1;

            // ARMENIAN

            Dictionary<string, string> ARM_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO Windows-ի համար"},
            {"k_test_mode", "Փորձաշրջան"},
            {"k_licensetypes", "Մատչելի է լիցենզիայի երկու տեսակ"},
            {"k_subscription", "Տարեկան բաժանորդագրություն"},
            {"k_permanent_license", "Մշտական լիցենզիա"},
            {"k_one_year", "1 տարի"},
            {"k_permanent_lifetime", "Մշտական / Ամբողջ կյանքի"},
            {"k_all_function", "Բոլոր գործառույթները"},
            {"k_two_pc", "2 համակարգիչ"},
            {"k_three_pc", "3 համակարգիչ"},
            {"k_month", "ամիս"},
            {"k_year", "տարի"},
            {"k_buy", "Գնել"},
            {"k_more_info", "Լրացուցիչ տեղեկություններ >>> www.app-vendor.example"},
            {"k_have_license", "Եթե արդեն ունեք լիցենզիայի բանալի, լիցենզիան ակտիվացնելու համար վերսկսեք հավելվածը։"},
            {"k_go_to_app", "Փակել և շարունակել փորձաշրջանը"}
        };
            // Armenian texts, returned for "ARM".
            ARM_ = ARM_1;



            // ITALIAN

            Dictionary<string, string> ITL_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO per Windows"},
            {"k_test_mode", "Periodo di prova"},
            {"k_licensetypes", "Disponibili due tipi di licenze"},
            {"k_subscription", "Abbonamento annuale"},
            {"k_permanent_license", "Licenza permanente"},
            {"k_one_year", "1 anno"},
            {"k_permanent_lifetime", "Permanente / A vita"},
            {"k_all_function", "Tutte le funzionalità"},
            {"k_two_pc", "2 computer"},
            {"k_three_pc", "3 computer"},
            {"k_month", "mese"},
            {"k_year", "anno"},
            {"k_buy", "Acquista"},
            {"k_more_info", "Maggiori informazioni su >>> www.app-vendor.example"},
            {"k_have_license", "Se hai già una chiave di licenza, riavvia l'applicazione per attivare la licenza."},
            {"k_go_to_app", "Chiudi e continua il periodo di prova"}
        };
            // Italian texts, returned for "ITL".
            ITL_ = ITL_1;

            // PERSIAN

            Dictionary<string, string> IRN_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO برای ویندوز"},
            {"k_test_mode", "دوره آزمایشی"},
            {"k_licensetypes", "دو نوع مجوز موجود است"},
            {"k_subscription", "اشتراک سالانه"},
            {"k_permanent_license", "مجوز دائمی"},
            {"k_one_year", "1 سال"},
            {"k_permanent_lifetime", "دائمی / مادام\u200Cالعمر"},
            {"k_all_function", "همه ویژگی\u200Cها"},
            {"k_two_pc", "2 کامپیوتر"},
            {"k_three_pc", "3 کامپیوتر"},
            {"k_month", "ماه"},
            {"k_year", "سال"},
            {"k_buy", "خرید"},
            {"k_more_info", "اطلاعات بیشتر در >>> www.app-vendor.example"},
            {"k_have_license", "اگر کلید مجوز دارید، برای فعال\u200Cسازی مجوز برنامه را مجدداً راه\u200Cاندازی کنید."},
            {"k_go_to_app", "بستن و ادامه دوره آزمایشی"}
        };
            IRN_ = IRN_1;

            // HUNGARIAN

            Dictionary<string, string> HNG_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO Windows-hez"},
            {"k_test_mode", "Próbaidőszak"},
            {"k_licensetypes", "Kétféle licenc érhető el"},
            {"k_subscription", "Éves előfizetés"},
            {"k_permanent_license", "Állandó licenc"},
            {"k_one_year", "1 év"},
            {"k_permanent_lifetime", "Állandó / Élethosszig tartó"},
            {"k_all_function", "Minden funkció"},
            {"k_two_pc", "2 számítógép"},
            {"k_three_pc", "3 számítógép"},
            {"k_month", "hónap"},
            {"k_year", "év"},
            {"k_buy", "Vásárlás"},
            {"k_more_info", "További információk >>> www.app-vendor.example"},
            {"k_have_license", "Ha már van licenckulcsod, indítsd újra az alkalmazást a licenc aktiválásához."},
            {"k_go_to_app", "Bezárás és próbaidőszak folytatása"}
        };
            // Hungarian texts, assigned to the field named HNG and returned for "HNG".
            HNG = HNG_1;

            // SERBIAN

            Dictionary<string, string> SRB_1 = new Dictionary<string, string>
        {
            { "k_app_name", "GarneNo PRO za Windows"},
            {"k_test_mode", "Probni period"},
            {"k_licensetypes", "Dostupne su dve vrste licenci"},
            {"k_subscription", "Godišnja pretplata"},
            {"k_permanent_license", "Trajna licenca"},
            {"k_one_year", "1 godina"},
            {"k_permanent_lifetime", "Trajna / Doživotna"},
            {"k_all_function", "Sve funkcije"},
            {"k_two_pc", "2 računara"},
            {"k_three_pc", "3 računara"},
            {"k_month", "mesec"},
            {"k_year", "godina"},
            {"k_buy", "Kupi"},
            {"k_more_info", "Više informacija na >>> www.app-vendor.example"},
            {"k_have_license", "Ako već imate licencni ključ, ponovo pokrenite aplikaciju za aktivaciju licence."},
            {"k_go_to_app", "Zatvori i nastavi probni period"}
        };
            // Serbian texts in Latin script, returned for "SRB"; this is the last table, so every
            // field is filled once the constructor returns.
            SRB_ = SRB_1;
        }
    }
