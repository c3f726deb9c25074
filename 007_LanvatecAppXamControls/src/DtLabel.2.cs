namespace Lanvatec.AppXam.Controls
{
    /// <summary>
    /// Font family names used to render DtLabelNames characters. FontFamilyOld refers to a
    /// separate, older font.
    /// </summary>
    public static class DtLabelHelper
    {
        public const string FontFamily = "DT";
        public const string FontFamilyOld = "DTold";

    }

    /// <summary>
    /// Each member maps to the single character that draws its icon in the DT icon font, via
    /// DtUnicodeValue. Changing a character changes which glyph is shown, so these must match the
    /// font file. Two members must never share a value, or they would show the same icon.
    /// </summary>
    public enum DtLabelNames
    {
        /// <summary>
        /// The default member maps to an empty string, so it renders no glyph.
        /// </summary>
        [DtUnicodeValue("")]
        dt_default,
        [DtUnicodeValue("A")]
        dt_dogodek,
        [DtUnicodeValue("B")]
        dt_nesreca,
        [DtUnicodeValue("C")]
        dt_kolona,
        /// <summary>
        /// This value is outside ASCII, so the source file's encoding must preserve it.
        /// </summary>
        [DtUnicodeValue("Č")]
        dt_darsgo,
        [DtUnicodeValue("D")]
        dt_delo_na_cesti,
        [DtUnicodeValue("E")]
        dt_slaba_vidljivost,
        [DtUnicodeValue("F")]
        dt_spolzko,
        [DtUnicodeValue("G")]
        dt_postajalisce,
        [DtUnicodeValue("H")]
        dt_kamera,
        [DtUnicodeValue("I")]
        dt_burja,
        [DtUnicodeValue("J")]
        dt_tovorni_promet,
        [DtUnicodeValue("K")]
        dt_mejni_prehodi,
        [DtUnicodeValue("L")]
        dt_potovalni_casi,
        [DtUnicodeValue("M")]
        dt_ni_problemov_na_cesti,
        [DtUnicodeValue("N")]
        dt_uporabnik,
        [DtUnicodeValue("O")]
        dt_mail,
        [DtUnicodeValue("P")]
        dt_geslo,
        [DtUnicodeValue("Q")]
        dt_nastavitve,
        [DtUnicodeValue("R")]
        dt_zemljevid,
        [DtUnicodeValue("S")]
        dt_uporabnik_alt,
        [DtUnicodeValue("T")]
        dt_obvestila,
        [DtUnicodeValue("U")]
        dt_v_zivo,
        [DtUnicodeValue("V")]
        dt_priljubljene,
        [DtUnicodeValue("W")]
        dt_freeride,
        [DtUnicodeValue("X")]
        dt_moje_poti,
        [DtUnicodeValue("Y")]
        dt_kos,
        [DtUnicodeValue("Z")]
        dt_uredi,
        /// <summary>
        /// Digits, punctuation and lowercase letters continue the mapping once the uppercase
        /// letters are used up. Any character is only a slot in the font, not a meaning.
        /// </summary>
        [DtUnicodeValue("0")]
        dt_obvestila_sml,
        [DtUnicodeValue("a")]
        dt_avtomatsko_predvajanje_zvoka_med_voznjo,
        [DtUnicodeValue("b")]
        dt_avtomatsko_predvajanje_porocil,
        [DtUnicodeValue("c")]
        dt_jezik,
        [DtUnicodeValue("d")]
        dt_sledenje_lokacije,
        [DtUnicodeValue("e")]
        dt_nastavitve_zvoka,
        [DtUnicodeValue("f")]
        dt_avtoceste,
        [DtUnicodeValue("g")]
        dt_uporabnik_sml,
        [DtUnicodeValue("h")]
        dt_mail_sml,
        [DtUnicodeValue("i")]
        dt_geslo_sml,
        [DtUnicodeValue("j")]
        dt_slika_uporabnika,
        [DtUnicodeValue("k")]
        dt_nastavi_home,
        [DtUnicodeValue("l")]
        dt_nastavi_sluzba,
        [DtUnicodeValue("m")]
        dt_prevozno_sredstvo,
        [DtUnicodeValue("n")]
        dt_prikaz_omejitev_hitrosti,
        [DtUnicodeValue("o")]
        dt_prikaz_poti,
        [DtUnicodeValue("p")]
        dt_osebni_podatki,
        [DtUnicodeValue("q")]
        dt_gostota_prometa,
        [DtUnicodeValue("r")]
        dt_dogodki_na_poti,
        [DtUnicodeValue("s")]
        dt_pomembna_porocila,
        [DtUnicodeValue("t")]
        dt_tovorni_promet_sml,
        [DtUnicodeValue("u")]
        dt_tedensko_porocilo,
        [DtUnicodeValue("v")]
        dt_sporocila_na_telefon,
        [DtUnicodeValue("w")]
        dt_sporocila_na_mail,
        [DtUnicodeValue("x")]
        dt_casovno_filtriranje,
        [DtUnicodeValue("y")]
        dt_predvajanje_testa,
        [DtUnicodeValue("z")]
        dt_ustavi_predvajanje,
        [DtUnicodeValue("1")]
        dt_zgodovina_iskanj,
        [DtUnicodeValue("2")]
        dt_shrani,
        [DtUnicodeValue("3")]
        dt_zacni_z_voznjo,
        [DtUnicodeValue("4")]
        dt_domov,
        [DtUnicodeValue("5")]
        dt_sluzba,
        [DtUnicodeValue("6")]
        dt_zemljevid_pin,
        [DtUnicodeValue("7")]
        dt_lokacija,
        [DtUnicodeValue("8")]
        dt_dodaj,
        [DtUnicodeValue("9")]
        dt_dodaj_alt,
        [DtUnicodeValue("!")]
        dt_prost_vozni_pas,
        [DtUnicodeValue("?")]
        dt_zaprt_vozni_pas,
        [DtUnicodeValue(".")]
        dt_iskanje_moja_lokacija,
        [DtUnicodeValue(",")]
        dt_iskanje_cilj,
        [DtUnicodeValue(":")]
        dt_menjava_cilja_lokacije,
        [DtUnicodeValue(";")]
        dt_med_ciljem_in_lokacijo,
        [DtUnicodeValue("/")]
        dt_avto,
        [DtUnicodeValue("+")]
        dt_tovornjak,
        [DtUnicodeValue("-")]
        dt_bus,
        [DtUnicodeValue("#")]
        dt_koledar,
        [DtUnicodeValue("<")]
        dt_puscica_levo,
        [DtUnicodeValue(">")]
        dt_puscica_desno,
        [DtUnicodeValue("_")]
        dt_klicni_center_pic,
        [DtUnicodeValue("=")]
        dt_stanje_AC,
        [DtUnicodeValue("$")]
        dt_cestnine,
        [DtUnicodeValue("%")]
        dt_resevalci_112,
        [DtUnicodeValue("&")]
        dt_policija_113,
        [DtUnicodeValue("(")]
        dt_izstop_na_meji,
        [DtUnicodeValue(")")]
        dt_vstop_na_meji,
        [DtUnicodeValue("*")]
        dt_crosshairs,
        [DtUnicodeValue("{")]
        dt_light_mode,
        [DtUnicodeValue("}")]
        dt_dark_mode,
        [DtUnicodeValue("|")]
        dt_first_page,
        [DtUnicodeValue("@")]
        dt_telefon,
    }
}
