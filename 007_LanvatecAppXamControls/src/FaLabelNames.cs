namespace Lanvatec.AppXam.Controls
{
    /// <summary>
    /// The underlying type is int and no member sets a value, so each member's number is its
    /// position: fa_default is 0, fa_500px is 1, fa_address_book is 2. Inserting a name anywhere
    /// but after icon_close shifts the number of every later member. Any code or stored data that
    /// keeps the integer rather than the name would then resolve to a different icon. Appending at
    /// the end keeps every existing number unchanged.
    /// </summary>
    public enum FaLabelNames
    {
        /// <summary>
        /// fa_default is the zero member, so default(FaLabelNames), an unassigned field of this
        /// type and (FaLabelNames)0 all resolve here. It is the one member whose attribute string
        /// has length zero; every other member carries exactly one UTF-16 character. Code that
        /// takes the first character of the attribute string has to check the length for this
        /// member.
        /// </summary>
        [FaUnicodeValue("")] fa_default,
        /// <summary>
        /// From here to fa_youtube_square the names are sorted ordinally, with digits before
        /// letters, which is why fa_500px comes first. Keeping that order makes a duplicate name
        /// easy to spot, but it also means a new name placed in sorted position renumbers
        /// everything after it, as described on the enum.
        /// </summary>
        [FaUnicodeValue("\uf26e")] fa_500px,
        [FaUnicodeValue("\uf2b9")] fa_address_book,
        [FaUnicodeValue("\uf2ba")] fa_address_book_o,
        /// <summary>
        /// fa_address_card and fa_address_card_o carry the same escapes as fa_vcard and fa_vcard_o
        /// further down. Because the numbers are positional, each pair still holds two distinct
        /// values, so a switch that handles fa_address_card does not catch fa_vcard.
        /// </summary>
        [FaUnicodeValue("\uf2bb")] fa_address_card,
        [FaUnicodeValue("\uf2bc")] fa_address_card_o,
        [FaUnicodeValue("\uf042")] fa_adjust,
        [FaUnicodeValue("\uf170")] fa_adn,
        [FaUnicodeValue("\uf037")] fa_align_center,
        [FaUnicodeValue("\uf039")] fa_align_justify,
        [FaUnicodeValue("\uf036")] fa_align_left,
        [FaUnicodeValue("\uf038")] fa_align_right,
        [FaUnicodeValue("\uf270")] fa_amazon,
        [FaUnicodeValue("\uf0f9")] fa_ambulance,
        /// <summary>
        /// fa_asl_interpreting, further down, carries this same escape.
        /// (int)fa_american_sign_language_interpreting is 14 and (int)fa_asl_interpreting is 45, so
        /// == between them is false even though their attribute strings are equal. Any comparison
        /// meant to be about the drawn character has to compare the attribute strings, not the
        /// members.
        /// </summary>
        [FaUnicodeValue("\uf2a3")] fa_american_sign_language_interpreting,
        [FaUnicodeValue("\uf13d")] fa_anchor,
        [FaUnicodeValue("\uf17b")] fa_android,
        [FaUnicodeValue("\uf209")] fa_angellist,
        [FaUnicodeValue("\uf103")] fa_angle_double_down,
        [FaUnicodeValue("\uf100")] fa_angle_double_left,
        [FaUnicodeValue("\uf101")] fa_angle_double_right,
        [FaUnicodeValue("\uf102")] fa_angle_double_up,
        [FaUnicodeValue("\uf107")] fa_angle_down,
        [FaUnicodeValue("\uf104")] fa_angle_left,
        [FaUnicodeValue("\uf105")] fa_angle_right,
        [FaUnicodeValue("\uf106")] fa_angle_up,
        [FaUnicodeValue("\uf179")] fa_apple,
        [FaUnicodeValue("\uf187")] fa_archive,
        [FaUnicodeValue("\uf1fe")] fa_area_chart,
        [FaUnicodeValue("\uf0ab")] fa_arrow_circle_down,
        [FaUnicodeValue("\uf0a8")] fa_arrow_circle_left,
        [FaUnicodeValue("\uf01a")] fa_arrow_circle_o_down,
        [FaUnicodeValue("\uf190")] fa_arrow_circle_o_left,
        [FaUnicodeValue("\uf18e")] fa_arrow_circle_o_right,
        [FaUnicodeValue("\uf01b")] fa_arrow_circle_o_up,
        [FaUnicodeValue("\uf0a9")] fa_arrow_circle_right,
        [FaUnicodeValue("\uf0aa")] fa_arrow_circle_up,
        [FaUnicodeValue("\uf063")] fa_arrow_down,
        [FaUnicodeValue("\uf060")] fa_arrow_left,
        [FaUnicodeValue("\uf061")] fa_arrow_right,
        [FaUnicodeValue("\uf062")] fa_arrow_up,
        [FaUnicodeValue("\uf047")] fa_arrows,
        [FaUnicodeValue("\uf0b2")] fa_arrows_alt,
        [FaUnicodeValue("\uf07e")] fa_arrows_h,
        [FaUnicodeValue("\uf07d")] fa_arrows_v,
        [FaUnicodeValue("\uf2a3")] fa_asl_interpreting,
        [FaUnicodeValue("\uf2a2")] fa_assistive_listening_systems,
        [FaUnicodeValue("\uf069")] fa_asterisk,
        [FaUnicodeValue("\uf1fa")] fa_at,
        [FaUnicodeValue("\uf29e")] fa_audio_description,
        /// <summary>
        /// fa_automobile and fa_car share an escape, as do fa_cab and fa_taxi. Both names of each
        /// pair stay defined values, and Enum.Parse accepts either spelling; each one round-trips
        /// through ToString to its own name, not to its partner.
        /// </summary>
        [FaUnicodeValue("\uf1b9")] fa_automobile,
        [FaUnicodeValue("\uf04a")] fa_backward,
        [FaUnicodeValue("\uf24e")] fa_balance_scale,
        [FaUnicodeValue("\uf05e")] fa_ban,
        [FaUnicodeValue("\uf2d5")] fa_bandcamp,
        [FaUnicodeValue("\uf19c")] fa_bank,
        [FaUnicodeValue("\uf080")] fa_bar_chart,
        [FaUnicodeValue("\uf080")] fa_bar_chart_o,
        [FaUnicodeValue("\uf02a")] fa_barcode,
        [FaUnicodeValue("\uf0c9")] fa_bars,
        [FaUnicodeValue("\uf2cd")] fa_bath,
        [FaUnicodeValue("\uf2cd")] fa_bathtub,
        /// <summary>
        /// Five battery names map onto the numbered ones: fa_battery, fa_battery_4 and
        /// fa_battery_full share one escape, and fa_battery_0 pairs with fa_battery_empty, _1 with
        /// _quarter, _2 with _half and _3 with _three_quarters. As worked values, fa_battery is 62,
        /// fa_battery_4 is 67 and fa_battery_full is 69, three distinct integers for one character.
        /// </summary>
        [FaUnicodeValue("\uf240")] fa_battery,
        [FaUnicodeValue("\uf244")] fa_battery_0,
        [FaUnicodeValue("\uf243")] fa_battery_1,
        [FaUnicodeValue("\uf242")] fa_battery_2,
        [FaUnicodeValue("\uf241")] fa_battery_3,
        [FaUnicodeValue("\uf240")] fa_battery_4,
        [FaUnicodeValue("\uf244")] fa_battery_empty,
        [FaUnicodeValue("\uf240")] fa_battery_full,
        [FaUnicodeValue("\uf242")] fa_battery_half,
        [FaUnicodeValue("\uf243")] fa_battery_quarter,
        [FaUnicodeValue("\uf241")] fa_battery_three_quarters,
        [FaUnicodeValue("\uf236")] fa_bed,
        [FaUnicodeValue("\uf0fc")] fa_beer,
        [FaUnicodeValue("\uf1b4")] fa_behance,
        [FaUnicodeValue("\uf1b5")] fa_behance_square,
        [FaUnicodeValue("\uf0f3")] fa_bell,
        [FaUnicodeValue("\uf0a2")] fa_bell_o,
        [FaUnicodeValue("\uf1f6")] fa_bell_slash,
        [FaUnicodeValue("\uf1f7")] fa_bell_slash_o,
        [FaUnicodeValue("\uf206")] fa_bicycle,
        [FaUnicodeValue("\uf1e5")] fa_binoculars,
        [FaUnicodeValue("\uf1fd")] fa_birthday_cake,
        [FaUnicodeValue("\uf171")] fa_bitbucket,
        [FaUnicodeValue("\uf172")] fa_bitbucket_square,
        /// <summary>
        /// fa_bitcoin and fa_btc, further down, carry the same escape. Because the two are distinct
        /// values, a lookup table keyed by FaLabelNames needs an entry for each, while one keyed by
        /// the attribute string would hold a single entry for both.
        /// </summary>
        [FaUnicodeValue("\uf15a")] fa_bitcoin,
        [FaUnicodeValue("\uf27e")] fa_black_tie,
        [FaUnicodeValue("\uf29d")] fa_blind,
        [FaUnicodeValue("\uf293")] fa_bluetooth,
        [FaUnicodeValue("\uf294")] fa_bluetooth_b,
        [FaUnicodeValue("\uf032")] fa_bold,
        [FaUnicodeValue("\uf0e7")] fa_bolt,
        [FaUnicodeValue("\uf1e2")] fa_bomb,
        [FaUnicodeValue("\uf02d")] fa_book,
        [FaUnicodeValue("\uf02e")] fa_bookmark,
        [FaUnicodeValue("\uf097")] fa_bookmark_o,
        [FaUnicodeValue("\uf2a1")] fa_braille,
        [FaUnicodeValue("\uf0b1")] fa_briefcase,
        [FaUnicodeValue("\uf15a")] fa_btc,
        [FaUnicodeValue("\uf188")] fa_bug,
        [FaUnicodeValue("\uf1ad")] fa_building,
        [FaUnicodeValue("\uf0f7")] fa_building_o,
        [FaUnicodeValue("\uf0a1")] fa_bullhorn,
        [FaUnicodeValue("\uf140")] fa_bullseye,
        [FaUnicodeValue("\uf207")] fa_bus,
        [FaUnicodeValue("\uf20d")] fa_buysellads,
        [FaUnicodeValue("\uf1ba")] fa_cab,
        [FaUnicodeValue("\uf1ec")] fa_calculator,
        [FaUnicodeValue("\uf073")] fa_calendar,
        [FaUnicodeValue("\uf274")] fa_calendar_check_o,
        [FaUnicodeValue("\uf272")] fa_calendar_minus_o,
        [FaUnicodeValue("\uf133")] fa_calendar_o,
        [FaUnicodeValue("\uf271")] fa_calendar_plus_o,
        [FaUnicodeValue("\uf273")] fa_calendar_times_o,
        [FaUnicodeValue("\uf030")] fa_camera,
        [FaUnicodeValue("\uf083")] fa_camera_retro,
        [FaUnicodeValue("\uf1b9")] fa_car,
        [FaUnicodeValue("\uf0d7")] fa_caret_down,
        [FaUnicodeValue("\uf0d9")] fa_caret_left,
        [FaUnicodeValue("\uf0da")] fa_caret_right,
        [FaUnicodeValue("\uf150")] fa_caret_square_o_down,
        [FaUnicodeValue("\uf191")] fa_caret_square_o_left,
        [FaUnicodeValue("\uf152")] fa_caret_square_o_right,
        [FaUnicodeValue("\uf151")] fa_caret_square_o_up,
        [FaUnicodeValue("\uf0d8")] fa_caret_up,
        [FaUnicodeValue("\uf218")] fa_cart_arrow_down,
        [FaUnicodeValue("\uf217")] fa_cart_plus,
        [FaUnicodeValue("\uf20a")] fa_cc,
        [FaUnicodeValue("\uf1f3")] fa_cc_amex,
        [FaUnicodeValue("\uf24c")] fa_cc_diners_club,
        [FaUnicodeValue("\uf1f2")] fa_cc_discover,
        [FaUnicodeValue("\uf24b")] fa_cc_jcb,
        [FaUnicodeValue("\uf1f1")] fa_cc_mastercard,
        [FaUnicodeValue("\uf1f4")] fa_cc_paypal,
        [FaUnicodeValue("\uf1f5")] fa_cc_stripe,
        [FaUnicodeValue("\uf1f0")] fa_cc_visa,
        [FaUnicodeValue("\uf0a3")] fa_certificate,
        /// <summary>
        /// fa_chain shares its escape with fa_link, and fa_chain_broken shares one with fa_unlink.
        /// The pairs are far apart in the list because the sort is by name, so finding every member
        /// for a character means searching by escape, not by reading nearby lines.
        /// </summary>
        [FaUnicodeValue("\uf0c1")] fa_chain,
        [FaUnicodeValue("\uf127")] fa_chain_broken,
        [FaUnicodeValue("\uf00c")] fa_check,
        [FaUnicodeValue("\uf058")] fa_check_circle,
        [FaUnicodeValue("\uf05d")] fa_check_circle_o,
        [FaUnicodeValue("\uf14a")] fa_check_square,
        [FaUnicodeValue("\uf046")] fa_check_square_o,
        [FaUnicodeValue("\uf13a")] fa_chevron_circle_down,
        [FaUnicodeValue("\uf137")] fa_chevron_circle_left,
        [FaUnicodeValue("\uf138")] fa_chevron_circle_right,
        [FaUnicodeValue("\uf139")] fa_chevron_circle_up,
        [FaUnicodeValue("\uf078")] fa_chevron_down,
        [FaUnicodeValue("\uf053")] fa_chevron_left,
        [FaUnicodeValue("\uf054")] fa_chevron_right,
        [FaUnicodeValue("\uf077")] fa_chevron_up,
        [FaUnicodeValue("\uf1ae")] fa_child,
        [FaUnicodeValue("\uf268")] fa_chrome,
        /// <summary>
        /// fa_circle is 155 and fa_circle_o is 156; circle and solidCircle in the trailing block
        /// reuse the escapes of fa_circle_o and fa_circle respectively, so the same two characters
        /// are reachable under four names with four different numbers.
        /// </summary>
        [FaUnicodeValue("\uf111")] fa_circle,
        [FaUnicodeValue("\uf10c")] fa_circle_o,
        [FaUnicodeValue("\uf1ce")] fa_circle_o_notch,
        [FaUnicodeValue("\uf1db")] fa_circle_thin,
        [FaUnicodeValue("\uf0ea")] fa_clipboard,
        [FaUnicodeValue("\uf017")] fa_clock_o,
        [FaUnicodeValue("\uf24d")] fa_clone,
        /// <summary>
        /// fa_close, fa_remove, fa_times and icon_close in the trailing block carry the same
        /// escape, which makes four members for one character. Enum.GetValues returns all four, so
        /// any listing built from every member shows that character four times unless it groups by
        /// attribute string.
        /// </summary>
        [FaUnicodeValue("\uf00d")] fa_close,
        [FaUnicodeValue("\uf0c2")] fa_cloud,
        [FaUnicodeValue("\uf0ed")] fa_cloud_download,
        [FaUnicodeValue("\uf0ee")] fa_cloud_upload,
        /// <summary>
        /// fa_cny, fa_jpy, fa_rmb and fa_yen share this escape. Further down, fa_rouble, fa_rub and
        /// fa_ruble share another; fa_inr and fa_rupee, fa_krw and fa_won, fa_eur and fa_euro,
        /// fa_dollar and fa_usd, fa_try and fa_turkish_lira each share one; fa_ils, fa_shekel and
        /// fa_sheqel share one more.
        /// </summary>
        [FaUnicodeValue("\uf157")] fa_cny,
        [FaUnicodeValue("\uf121")] fa_code,
        [FaUnicodeValue("\uf126")] fa_code_fork,
        [FaUnicodeValue("\uf1cb")] fa_codepen,
        [FaUnicodeValue("\uf284")] fa_codiepie,
        [FaUnicodeValue("\uf0f4")] fa_coffee,
        /// <summary>
        /// fa_cog pairs with fa_gear and fa_cogs pairs with fa_gears. The names differ only after
        /// the prefix, so a rename of one side leaves the other still defined with the same
        /// character.
        /// </summary>
        [FaUnicodeValue("\uf013")] fa_cog,
        [FaUnicodeValue("\uf085")] fa_cogs,
        [FaUnicodeValue("\uf0db")] fa_columns,
        [FaUnicodeValue("\uf075")] fa_comment,
        [FaUnicodeValue("\uf0e5")] fa_comment_o,
        [FaUnicodeValue("\uf27a")] fa_commenting,
        [FaUnicodeValue("\uf27b")] fa_commenting_o,
        [FaUnicodeValue("\uf086")] fa_comments,
        [FaUnicodeValue("\uf0e6")] fa_comments_o,
        [FaUnicodeValue("\uf14e")] fa_compass,
        [FaUnicodeValue("\uf066")] fa_compress,
        [FaUnicodeValue("\uf20e")] fa_connectdevelop,
        [FaUnicodeValue("\uf26d")] fa_contao,
        /// <summary>
        /// fa_copy and fa_files_o share an escape, as do fa_clipboard and fa_paste, and fa_cut and
        /// fa_scissors. In each pair the numbers differ, so a member received as an int, for
        /// example 185 for fa_copy, cannot be swapped for its partner's number without changing
        /// which name ToString reports.
        /// </summary>
        [FaUnicodeValue("\uf0c5")] fa_copy,
        [FaUnicodeValue("\uf1f9")] fa_copyright,
        [FaUnicodeValue("\uf25e")] fa_creative_commons,
        [FaUnicodeValue("\uf09d")] fa_credit_card,
        [FaUnicodeValue("\uf283")] fa_credit_card_alt,
        [FaUnicodeValue("\uf125")] fa_crop,
        [FaUnicodeValue("\uf05b")] fa_crosshairs,
        [FaUnicodeValue("\uf13c")] fa_css3,
        [FaUnicodeValue("\uf1b2")] fa_cube,
        [FaUnicodeValue("\uf1b3")] fa_cubes,
        [FaUnicodeValue("\uf0c4")] fa_cut,
        [FaUnicodeValue("\uf0f5")] fa_cutlery,
        [FaUnicodeValue("\uf0e4")] fa_dashboard,
        [FaUnicodeValue("\uf210")] fa_dashcube,
        [FaUnicodeValue("\uf1c0")] fa_database,
        /// <summary>
        /// fa_deaf, fa_deafness and fa_hard_of_hearing carry one escape; fa_sign_language and
        /// fa_signing share another. These three-way and two-way groups are plain aliases by
        /// character only; nothing in the enum links them, so changing one escape leaves the others
        /// as they are.
        /// </summary>
        [FaUnicodeValue("\uf2a4")] fa_deaf,
        [FaUnicodeValue("\uf2a4")] fa_deafness,
        /// <summary>
        /// fa_dedent and fa_outdent share this escape, and fa_indent is a separate character. A
        /// change to fa_dedent's escape leaves fa_outdent untouched, so the pair would stop
        /// matching unless both lines are edited together.
        /// </summary>
        [FaUnicodeValue("\uf03b")] fa_dedent,
        [FaUnicodeValue("\uf1a5")] fa_delicious,
        [FaUnicodeValue("\uf108")] fa_desktop,
        [FaUnicodeValue("\uf1bd")] fa_deviantart,
        [FaUnicodeValue("\uf219")] fa_diamond,
        [FaUnicodeValue("\uf1a6")] fa_digg,
        [FaUnicodeValue("\uf155")] fa_dollar,
        [FaUnicodeValue("\uf192")] fa_dot_circle_o,
        [FaUnicodeValue("\uf019")] fa_download,
        [FaUnicodeValue("\uf17d")] fa_dribbble,
        [FaUnicodeValue("\uf2c2")] fa_drivers_license,
        [FaUnicodeValue("\uf2c3")] fa_drivers_license_o,
        [FaUnicodeValue("\uf16b")] fa_dropbox,
        [FaUnicodeValue("\uf1a9")] fa_drupal,
        [FaUnicodeValue("\uf282")] fa_edge,
        /// <summary>
        /// fa_edit and fa_pencil_square_o carry one escape, while fa_pencil and fa_pencil_square
        /// each carry their own. That makes fa_edit and fa_pencil_square_o interchangeable in
        /// output, but not fa_edit and fa_pencil_square.
        /// </summary>
        [FaUnicodeValue("\uf044")] fa_edit,
        [FaUnicodeValue("\uf2da")] fa_eercast,
        [FaUnicodeValue("\uf052")] fa_eject,
        [FaUnicodeValue("\uf141")] fa_ellipsis_h,
        [FaUnicodeValue("\uf142")] fa_ellipsis_v,
        [FaUnicodeValue("\uf1d1")] fa_empire,
        [FaUnicodeValue("\uf0e0")] fa_envelope,
        [FaUnicodeValue("\uf003")] fa_envelope_o,
        [FaUnicodeValue("\uf2b6")] fa_envelope_open,
        [FaUnicodeValue("\uf2b7")] fa_envelope_open_o,
        [FaUnicodeValue("\uf199")] fa_envelope_square,
        [FaUnicodeValue("\uf299")] fa_envira,
        [FaUnicodeValue("\uf12d")] fa_eraser,
        [FaUnicodeValue("\uf2d7")] fa_etsy,
        [FaUnicodeValue("\uf153")] fa_eur,
        [FaUnicodeValue("\uf153")] fa_euro,
        [FaUnicodeValue("\uf0ec")] fa_exchange,
        [FaUnicodeValue("\uf12a")] fa_exclamation,
        [FaUnicodeValue("\uf06a")] fa_exclamation_circle,
        /// <summary>
        /// fa_exclamation_triangle and fa_warning share this escape. fa_exclamation and
        /// fa_exclamation_circle are separate characters, so only the triangle has a second name.
        /// </summary>
        [FaUnicodeValue("\uf071")] fa_exclamation_triangle,
        [FaUnicodeValue("\uf065")] fa_expand,
        [FaUnicodeValue("\uf23e")] fa_expeditedssl,
        [FaUnicodeValue("\uf08e")] fa_external_link,
        [FaUnicodeValue("\uf14c")] fa_external_link_square,
        [FaUnicodeValue("\uf06e")] fa_eye,
        [FaUnicodeValue("\uf070")] fa_eye_slash,
        [FaUnicodeValue("\uf1fb")] fa_eyedropper,
        /// <summary>
        /// fa_fa and fa_font_awesome carry the same escape; as with every alias, both names parse
        /// and both appear in Enum.GetNames, which returns names in value order, so fa_fa comes
        /// well before fa_font_awesome.
        /// </summary>
        [FaUnicodeValue("\uf2b4")] fa_fa,
        [FaUnicodeValue("\uf09a")] fa_facebook,
        [FaUnicodeValue("\uf09a")] fa_facebook_f,
        [FaUnicodeValue("\uf230")] fa_facebook_official,
        [FaUnicodeValue("\uf082")] fa_facebook_square,
        [FaUnicodeValue("\uf049")] fa_fast_backward,
        [FaUnicodeValue("\uf050")] fa_fast_forward,
        [FaUnicodeValue("\uf1ac")] fa_fax,
        [FaUnicodeValue("\uf09e")] fa_feed,
        [FaUnicodeValue("\uf182")] fa_female,
        [FaUnicodeValue("\uf0fb")] fa_fighter_jet,
        [FaUnicodeValue("\uf15b")] fa_file,
        /// <summary>
        /// Several file names come in pairs that share one escape: fa_file_archive_o with
        /// fa_file_zip_o, fa_file_audio_o with fa_file_sound_o, fa_file_movie_o with
        /// fa_file_video_o, and fa_file_image_o with both fa_file_photo_o and fa_file_picture_o.
        /// </summary>
        [FaUnicodeValue("\uf1c6")] fa_file_archive_o,
        [FaUnicodeValue("\uf1c7")] fa_file_audio_o,
        [FaUnicodeValue("\uf1c9")] fa_file_code_o,
        [FaUnicodeValue("\uf1c3")] fa_file_excel_o,
        [FaUnicodeValue("\uf1c5")] fa_file_image_o,
        [FaUnicodeValue("\uf1c8")] fa_file_movie_o,
        [FaUnicodeValue("\uf016")] fa_file_o,
        [FaUnicodeValue("\uf1c1")] fa_file_pdf_o,
        [FaUnicodeValue("\uf1c5")] fa_file_photo_o,
        [FaUnicodeValue("\uf1c5")] fa_file_picture_o,
        [FaUnicodeValue("\uf1c4")] fa_file_powerpoint_o,
        [FaUnicodeValue("\uf1c7")] fa_file_sound_o,
        [FaUnicodeValue("\uf15c")] fa_file_text,
        [FaUnicodeValue("\uf0f6")] fa_file_text_o,
        [FaUnicodeValue("\uf1c8")] fa_file_video_o,
        [FaUnicodeValue("\uf1c2")] fa_file_word_o,
        [FaUnicodeValue("\uf1c6")] fa_file_zip_o,
        [FaUnicodeValue("\uf0c5")] fa_files_o,
        [FaUnicodeValue("\uf008")] fa_film,
        [FaUnicodeValue("\uf0b0")] fa_filter,
        [FaUnicodeValue("\uf06d")] fa_fire,
        [FaUnicodeValue("\uf134")] fa_fire_extinguisher,
        [FaUnicodeValue("\uf269")] fa_firefox,
        [FaUnicodeValue("\uf2b0")] fa_first_order,
        [FaUnicodeValue("\uf024")] fa_flag,
        [FaUnicodeValue("\uf11e")] fa_flag_checkered,
        [FaUnicodeValue("\uf11d")] fa_flag_o,
        [FaUnicodeValue("\uf0e7")] fa_flash,
        [FaUnicodeValue("\uf0c3")] fa_flask,
        [FaUnicodeValue("\uf16e")] fa_flickr,
        /// <summary>
        /// fa_floppy_o, fa_save and Save in the trailing block all carry this escape. fa_save and
        /// Save differ only in prefix and case, and Enum.Parse is case-sensitive by default, so the
        /// text "save" matches neither member; with ignoreCase it matches Save, and "fa_save"
        /// always matches fa_save.
        /// </summary>
        [FaUnicodeValue("\uf0c7")] fa_floppy_o,
        [FaUnicodeValue("\uf07b")] fa_folder,
        [FaUnicodeValue("\uf114")] fa_folder_o,
        [FaUnicodeValue("\uf07c")] fa_folder_open,
        [FaUnicodeValue("\uf115")] fa_folder_open_o,
        [FaUnicodeValue("\uf031")] fa_font,
        [FaUnicodeValue("\uf2b4")] fa_font_awesome,
        [FaUnicodeValue("\uf280")] fa_fonticons,
        [FaUnicodeValue("\uf286")] fa_fort_awesome,
        [FaUnicodeValue("\uf211")] fa_forumbee,
        [FaUnicodeValue("\uf04e")] fa_forward,
        [FaUnicodeValue("\uf180")] fa_foursquare,
        [FaUnicodeValue("\uf2c5")] fa_free_code_camp,
        [FaUnicodeValue("\uf119")] fa_frown_o,
        [FaUnicodeValue("\uf1e3")] fa_futbol_o,
        [FaUnicodeValue("\uf11b")] fa_gamepad,
        [FaUnicodeValue("\uf0e3")] fa_gavel,
        [FaUnicodeValue("\uf154")] fa_gbp,
        [FaUnicodeValue("\uf1d1")] fa_ge,
        [FaUnicodeValue("\uf013")] fa_gear,
        [FaUnicodeValue("\uf085")] fa_gears,
        [FaUnicodeValue("\uf22d")] fa_genderless,
        [FaUnicodeValue("\uf265")] fa_get_pocket,
        [FaUnicodeValue("\uf260")] fa_gg,
        [FaUnicodeValue("\uf261")] fa_gg_circle,
        [FaUnicodeValue("\uf06b")] fa_gift,
        [FaUnicodeValue("\uf1d3")] fa_git,
        [FaUnicodeValue("\uf1d2")] fa_git_square,
        [FaUnicodeValue("\uf09b")] fa_github,
        [FaUnicodeValue("\uf113")] fa_github_alt,
        [FaUnicodeValue("\uf092")] fa_github_square,
        [FaUnicodeValue("\uf296")] fa_gitlab,
        [FaUnicodeValue("\uf184")] fa_gittip,
        [FaUnicodeValue("\uf000")] fa_glass,
        [FaUnicodeValue("\uf2a5")] fa_glide,
        [FaUnicodeValue("\uf2a6")] fa_glide_g,
        [FaUnicodeValue("\uf0ac")] fa_globe,
        [FaUnicodeValue("\uf1a0")] fa_google,
        [FaUnicodeValue("\uf0d5")] fa_google_plus,
        [FaUnicodeValue("\uf2b3")] fa_google_plus_circle,
        [FaUnicodeValue("\uf2b3")] fa_google_plus_official,
        [FaUnicodeValue("\uf0d4")] fa_google_plus_square,
        [FaUnicodeValue("\uf1ee")] fa_google_wallet,
        [FaUnicodeValue("\uf19d")] fa_graduation_cap,
        [FaUnicodeValue("\uf184")] fa_gratipay,
        [FaUnicodeValue("\uf2d6")] fa_grav,
        /// <summary>
        /// fa_group and fa_users share an escape. Members are exposed by name, so code that asks
        /// for fa_users through Enum.Parse gets 735, not fa_group's 332, even though the attribute
        /// strings are identical.
        /// </summary>
        [FaUnicodeValue("\uf0c0")] fa_group,
        [FaUnicodeValue("\uf0fd")] fa_h_square,
        [FaUnicodeValue("\uf1d4")] fa_hacker_news,
        /// <summary>
        /// fa_hand_grab_o pairs with fa_hand_rock_o and fa_hand_paper_o pairs with fa_hand_stop_o;
        /// the other hand names each carry their own escape.
        /// </summary>
        [FaUnicodeValue("\uf255")] fa_hand_grab_o,
        [FaUnicodeValue("\uf258")] fa_hand_lizard_o,
        [FaUnicodeValue("\uf0a7")] fa_hand_o_down,
        [FaUnicodeValue("\uf0a5")] fa_hand_o_left,
        [FaUnicodeValue("\uf0a4")] fa_hand_o_right,
        [FaUnicodeValue("\uf0a6")] fa_hand_o_up,
        [FaUnicodeValue("\uf256")] fa_hand_paper_o,
        [FaUnicodeValue("\uf25b")] fa_hand_peace_o,
        [FaUnicodeValue("\uf25a")] fa_hand_pointer_o,
        [FaUnicodeValue("\uf255")] fa_hand_rock_o,
        [FaUnicodeValue("\uf257")] fa_hand_scissors_o,
        [FaUnicodeValue("\uf259")] fa_hand_spock_o,
        [FaUnicodeValue("\uf256")] fa_hand_stop_o,
        [FaUnicodeValue("\uf2b5")] fa_handshake_o,
        [FaUnicodeValue("\uf2a4")] fa_hard_of_hearing,
        [FaUnicodeValue("\uf292")] fa_hashtag,
        [FaUnicodeValue("\uf0a0")] fa_hdd_o,
        [FaUnicodeValue("\uf1dc")] fa_header,
        [FaUnicodeValue("\uf025")] fa_headphones,
        [FaUnicodeValue("\uf004")] fa_heart,
        [FaUnicodeValue("\uf08a")] fa_heart_o,
        [FaUnicodeValue("\uf21e")] fa_heartbeat,
        [FaUnicodeValue("\uf1da")] fa_history,
        [FaUnicodeValue("\uf015")] fa_home,
        [FaUnicodeValue("\uf0f8")] fa_hospital_o,
        [FaUnicodeValue("\uf236")] fa_hotel,
        /// <summary>
        /// fa_hourglass and fa_hourglass_o carry escapes of their own, while the numbered ones
        /// alias the worded ones: fa_hourglass_1 with fa_hourglass_start, _2 with _half and _3 with
        /// _end. fa_hourglass_3 and fa_hourglass therefore do not share a character, unlike
        /// fa_battery_4 and fa_battery.
        /// </summary>
        [FaUnicodeValue("\uf254")] fa_hourglass,
        [FaUnicodeValue("\uf251")] fa_hourglass_1,
        [FaUnicodeValue("\uf252")] fa_hourglass_2,
        [FaUnicodeValue("\uf253")] fa_hourglass_3,
        [FaUnicodeValue("\uf253")] fa_hourglass_end,
        [FaUnicodeValue("\uf252")] fa_hourglass_half,
        [FaUnicodeValue("\uf250")] fa_hourglass_o,
        [FaUnicodeValue("\uf251")] fa_hourglass_start,
        [FaUnicodeValue("\uf27c")] fa_houzz,
        [FaUnicodeValue("\uf13b")] fa_html5,
        [FaUnicodeValue("\uf246")] fa_i_cursor,
        [FaUnicodeValue("\uf2c1")] fa_id_badge,
        [FaUnicodeValue("\uf2c2")] fa_id_card,
        [FaUnicodeValue("\uf2c3")] fa_id_card_o,
        [FaUnicodeValue("\uf20b")] fa_ils,
        [FaUnicodeValue("\uf03e")] fa_image,
        [FaUnicodeValue("\uf2d8")] fa_imdb,
        [FaUnicodeValue("\uf01c")] fa_inbox,
        [FaUnicodeValue("\uf03c")] fa_indent,
        [FaUnicodeValue("\uf275")] fa_industry,
        [FaUnicodeValue("\uf129")] fa_info,
        [FaUnicodeValue("\uf05a")] fa_info_circle,
        [FaUnicodeValue("\uf156")] fa_inr,
        [FaUnicodeValue("\uf16d")] fa_instagram,
        [FaUnicodeValue("\uf19c")] fa_institution,
        [FaUnicodeValue("\uf26b")] fa_internet_explorer,
        [FaUnicodeValue("\uf224")] fa_intersex,
        [FaUnicodeValue("\uf208")] fa_ioxhost,
        [FaUnicodeValue("\uf033")] fa_italic,
        [FaUnicodeValue("\uf1aa")] fa_joomla,
        [FaUnicodeValue("\uf157")] fa_jpy,
        [FaUnicodeValue("\uf1cc")] fa_jsfiddle,
        [FaUnicodeValue("\uf084")] fa_key,
        [FaUnicodeValue("\uf11c")] fa_keyboard_o,
        [FaUnicodeValue("\uf159")] fa_krw,
        [FaUnicodeValue("\uf1ab")] fa_language,
        [FaUnicodeValue("\uf109")] fa_laptop,
        [FaUnicodeValue("\uf202")] fa_lastfm,
        [FaUnicodeValue("\uf203")] fa_lastfm_square,
        [FaUnicodeValue("\uf06c")] fa_leaf,
        [FaUnicodeValue("\uf212")] fa_leanpub,
        [FaUnicodeValue("\uf0e3")] fa_legal,
        [FaUnicodeValue("\uf094")] fa_lemon_o,
        [FaUnicodeValue("\uf149")] fa_level_down,
        [FaUnicodeValue("\uf148")] fa_level_up,
        /// <summary>
        /// fa_life_bouy, fa_life_buoy, fa_life_ring, fa_life_saver and fa_support all carry this
        /// escape, the largest alias group in the enum at five names. Each is a separate value from
        /// 406 to 409 here plus 648 for fa_support.
        /// </summary>
        [FaUnicodeValue("\uf1cd")] fa_life_bouy,
        [FaUnicodeValue("\uf1cd")] fa_life_buoy,
        [FaUnicodeValue("\uf1cd")] fa_life_ring,
        [FaUnicodeValue("\uf1cd")] fa_life_saver,
        [FaUnicodeValue("\uf0eb")] fa_lightbulb_o,
        [FaUnicodeValue("\uf201")] fa_line_chart,
        [FaUnicodeValue("\uf0c1")] fa_link,
        [FaUnicodeValue("\uf0e1")] fa_linkedin,
        [FaUnicodeValue("\uf08c")] fa_linkedin_square,
        [FaUnicodeValue("\uf2b8")] fa_linode,
        [FaUnicodeValue("\uf17c")] fa_linux,
        [FaUnicodeValue("\uf03a")] fa_list,
        [FaUnicodeValue("\uf022")] fa_list_alt,
        [FaUnicodeValue("\uf0cb")] fa_list_ol,
        [FaUnicodeValue("\uf0ca")] fa_list_ul,
        [FaUnicodeValue("\uf124")] fa_location_arrow,
        [FaUnicodeValue("\uf023")] fa_lock,
        [FaUnicodeValue("\uf175")] fa_long_arrow_down,
        [FaUnicodeValue("\uf177")] fa_long_arrow_left,
        [FaUnicodeValue("\uf178")] fa_long_arrow_right,
        [FaUnicodeValue("\uf176")] fa_long_arrow_up,
        [FaUnicodeValue("\uf2a8")] fa_low_vision,
        [FaUnicodeValue("\uf0d0")] fa_magic,
        [FaUnicodeValue("\uf076")] fa_magnet,
        /// <summary>
        /// fa_mail_forward pairs with fa_share, fa_mail_reply with fa_reply and fa_mail_reply_all
        /// with fa_reply_all. In each pair the mail name sorts first, so its integer is lower:
        /// fa_mail_reply is 431 and fa_reply is 543.
        /// </summary>
        [FaUnicodeValue("\uf064")] fa_mail_forward,
        [FaUnicodeValue("\uf112")] fa_mail_reply,
        [FaUnicodeValue("\uf122")] fa_mail_reply_all,
        [FaUnicodeValue("\uf183")] fa_male,
        [FaUnicodeValue("\uf279")] fa_map,
        [FaUnicodeValue("\uf041")] fa_map_marker,
        [FaUnicodeValue("\uf278")] fa_map_o,
        [FaUnicodeValue("\uf276")] fa_map_pin,
        [FaUnicodeValue("\uf277")] fa_map_signs,
        [FaUnicodeValue("\uf222")] fa_mars,
        [FaUnicodeValue("\uf227")] fa_mars_double,
        [FaUnicodeValue("\uf229")] fa_mars_stroke,
        [FaUnicodeValue("\uf22b")] fa_mars_stroke_h,
        [FaUnicodeValue("\uf22a")] fa_mars_stroke_v,
        [FaUnicodeValue("\uf136")] fa_maxcdn,
        [FaUnicodeValue("\uf20c")] fa_meanpath,
        [FaUnicodeValue("\uf23a")] fa_medium,
        [FaUnicodeValue("\uf0fa")] fa_medkit,
        [FaUnicodeValue("\uf2e0")] fa_meetup,
        [FaUnicodeValue("\uf11a")] fa_meh_o,
        [FaUnicodeValue("\uf223")] fa_mercury,
        [FaUnicodeValue("\uf2db")] fa_microchip,
        [FaUnicodeValue("\uf130")] fa_microphone,
        [FaUnicodeValue("\uf131")] fa_microphone_slash,
        [FaUnicodeValue("\uf068")] fa_minus,
        [FaUnicodeValue("\uf056")] fa_minus_circle,
        [FaUnicodeValue("\uf146")] fa_minus_square,
        [FaUnicodeValue("\uf147")] fa_minus_square_o,
        [FaUnicodeValue("\uf289")] fa_mixcloud,
        [FaUnicodeValue("\uf10b")] fa_mobile,
        [FaUnicodeValue("\uf10b")] fa_mobile_phone,
        [FaUnicodeValue("\uf285")] fa_modx,
        [FaUnicodeValue("\uf0d6")] fa_money,
        [FaUnicodeValue("\uf186")] fa_moon_o,
        [FaUnicodeValue("\uf19d")] fa_mortar_board,
        [FaUnicodeValue("\uf21c")] fa_motorcycle,
        [FaUnicodeValue("\uf245")] fa_mouse_pointer,
        [FaUnicodeValue("\uf001")] fa_music,
        [FaUnicodeValue("\uf0c9")] fa_navicon,
        [FaUnicodeValue("\uf22c")] fa_neuter,
        [FaUnicodeValue("\uf1ea")] fa_newspaper_o,
        [FaUnicodeValue("\uf247")] fa_object_group,
        [FaUnicodeValue("\uf248")] fa_object_ungroup,
        [FaUnicodeValue("\uf263")] fa_odnoklassniki,
        [FaUnicodeValue("\uf264")] fa_odnoklassniki_square,
        [FaUnicodeValue("\uf23d")] fa_opencart,
        [FaUnicodeValue("\uf19b")] fa_openid,
        [FaUnicodeValue("\uf26a")] fa_opera,
        [FaUnicodeValue("\uf23c")] fa_optin_monster,
        [FaUnicodeValue("\uf03b")] fa_outdent,
        [FaUnicodeValue("\uf18c")] fa_pagelines,
        [FaUnicodeValue("\uf1fc")] fa_paint_brush,
        [FaUnicodeValue("\uf1d8")] fa_paper_plane,
        [FaUnicodeValue("\uf1d9")] fa_paper_plane_o,
        [FaUnicodeValue("\uf0c6")] fa_paperclip,
        [FaUnicodeValue("\uf1dd")] fa_paragraph,
        [FaUnicodeValue("\uf0ea")] fa_paste,
        [FaUnicodeValue("\uf04c")] fa_pause,
        [FaUnicodeValue("\uf28b")] fa_pause_circle,
        [FaUnicodeValue("\uf28c")] fa_pause_circle_o,
        [FaUnicodeValue("\uf1b0")] fa_paw,
        [FaUnicodeValue("\uf1ed")] fa_paypal,
        [FaUnicodeValue("\uf040")] fa_pencil,
        [FaUnicodeValue("\uf14b")] fa_pencil_square,
        [FaUnicodeValue("\uf044")] fa_pencil_square_o,
        [FaUnicodeValue("\uf295")] fa_percent,
        [FaUnicodeValue("\uf095")] fa_phone,
        [FaUnicodeValue("\uf098")] fa_phone_square,
        [FaUnicodeValue("\uf03e")] fa_photo,
        [FaUnicodeValue("\uf03e")] fa_picture_o,
        [FaUnicodeValue("\uf200")] fa_pie_chart,
        [FaUnicodeValue("\uf2ae")] fa_pied_piper,
        [FaUnicodeValue("\uf1a8")] fa_pied_piper_alt,
        [FaUnicodeValue("\uf1a7")] fa_pied_piper_pp,
        [FaUnicodeValue("\uf0d2")] fa_pinterest,
        [FaUnicodeValue("\uf231")] fa_pinterest_p,
        [FaUnicodeValue("\uf0d3")] fa_pinterest_square,
        [FaUnicodeValue("\uf072")] fa_plane,
        [FaUnicodeValue("\uf04b")] fa_play,
        [FaUnicodeValue("\uf144")] fa_play_circle,
        [FaUnicodeValue("\uf01d")] fa_play_circle_o,
        [FaUnicodeValue("\uf1e6")] fa_plug,
        [FaUnicodeValue("\uf067")] fa_plus,
        [FaUnicodeValue("\uf055")] fa_plus_circle,
        [FaUnicodeValue("\uf0fe")] fa_plus_square,
        [FaUnicodeValue("\uf196")] fa_plus_square_o,
        [FaUnicodeValue("\uf2ce")] fa_podcast,
        [FaUnicodeValue("\uf011")] fa_power_off,
        [FaUnicodeValue("\uf02f")] fa_print,
        [FaUnicodeValue("\uf288")] fa_product_hunt,
        [FaUnicodeValue("\uf12e")] fa_puzzle_piece,
        [FaUnicodeValue("\uf1d6")] fa_qq,
        [FaUnicodeValue("\uf029")] fa_qrcode,
        [FaUnicodeValue("\uf128")] fa_question,
        [FaUnicodeValue("\uf059")] fa_question_circle,
        [FaUnicodeValue("\uf29c")] fa_question_circle_o,
        [FaUnicodeValue("\uf2c4")] fa_quora,
        [FaUnicodeValue("\uf10d")] fa_quote_left,
        [FaUnicodeValue("\uf10e")] fa_quote_right,
        /// <summary>
        /// fa_ra, fa_rebel and fa_resistance carry one escape, and fa_empire shares another with
        /// fa_ge. Removing one name of such a group removes only that name; the character stays
        /// reachable under the rest, but every member after the removed line drops by one.
        /// </summary>
        [FaUnicodeValue("\uf1d0")] fa_ra,
        [FaUnicodeValue("\uf074")] fa_random,
        [FaUnicodeValue("\uf2d9")] fa_ravelry,
        [FaUnicodeValue("\uf1d0")] fa_rebel,
        [FaUnicodeValue("\uf1b8")] fa_recycle,
        [FaUnicodeValue("\uf1a1")] fa_reddit,
        [FaUnicodeValue("\uf281")] fa_reddit_alien,
        [FaUnicodeValue("\uf1a2")] fa_reddit_square,
        [FaUnicodeValue("\uf021")] fa_refresh,
        [FaUnicodeValue("\uf25d")] fa_registered,
        [FaUnicodeValue("\uf00d")] fa_remove,
        [FaUnicodeValue("\uf18b")] fa_renren,
        [FaUnicodeValue("\uf0c9")] fa_reorder,
        [FaUnicodeValue("\uf01e")] fa_repeat,
        [FaUnicodeValue("\uf112")] fa_reply,
        [FaUnicodeValue("\uf122")] fa_reply_all,
        [FaUnicodeValue("\uf1d0")] fa_resistance,
        [FaUnicodeValue("\uf079")] fa_retweet,
        [FaUnicodeValue("\uf157")] fa_rmb,
        [FaUnicodeValue("\uf018")] fa_road,
        [FaUnicodeValue("\uf135")] fa_rocket,
        /// <summary>
        /// fa_rotate_left pairs with fa_undo and fa_rotate_right pairs with fa_repeat, so the left
        /// and right forms each have a second name elsewhere in the list.
        /// </summary>
        [FaUnicodeValue("\uf0e2")] fa_rotate_left,
        [FaUnicodeValue("\uf01e")] fa_rotate_right,
        [FaUnicodeValue("\uf158")] fa_rouble,
        [FaUnicodeValue("\uf09e")] fa_rss,
        [FaUnicodeValue("\uf143")] fa_rss_square,
        [FaUnicodeValue("\uf158")] fa_rub,
        [FaUnicodeValue("\uf158")] fa_ruble,
        [FaUnicodeValue("\uf156")] fa_rupee,
        /// <summary>
        /// fa_s15 carries the same escape as fa_bath and fa_bathtub, so those three names resolve
        /// to one character under three values: 60, 61 and 558.
        /// </summary>
        [FaUnicodeValue("\uf2cd")] fa_s15,
        [FaUnicodeValue("\uf267")] fa_safari,
        [FaUnicodeValue("\uf0c7")] fa_save,
        [FaUnicodeValue("\uf0c4")] fa_scissors,
        [FaUnicodeValue("\uf28a")] fa_scribd,
        [FaUnicodeValue("\uf002")] fa_search,
        [FaUnicodeValue("\uf010")] fa_search_minus,
        [FaUnicodeValue("\uf00e")] fa_search_plus,
        [FaUnicodeValue("\uf213")] fa_sellsy,
        [FaUnicodeValue("\uf1d8")] fa_send,
        [FaUnicodeValue("\uf1d9")] fa_send_o,
        [FaUnicodeValue("\uf233")] fa_server,
        [FaUnicodeValue("\uf064")] fa_share,
        [FaUnicodeValue("\uf1e0")] fa_share_alt,
        [FaUnicodeValue("\uf1e1")] fa_share_alt_square,
        [FaUnicodeValue("\uf14d")] fa_share_square,
        [FaUnicodeValue("\uf045")] fa_share_square_o,
        [FaUnicodeValue("\uf20b")] fa_shekel,
        [FaUnicodeValue("\uf20b")] fa_sheqel,
        [FaUnicodeValue("\uf132")] fa_shield,
        [FaUnicodeValue("\uf21a")] fa_ship,
        [FaUnicodeValue("\uf214")] fa_shirtsinbulk,
        [FaUnicodeValue("\uf290")] fa_shopping_bag,
        [FaUnicodeValue("\uf291")] fa_shopping_basket,
        [FaUnicodeValue("\uf07a")] fa_shopping_cart,
        [FaUnicodeValue("\uf2cc")] fa_shower,
        [FaUnicodeValue("\uf090")] fa_sign_in,
        [FaUnicodeValue("\uf2a7")] fa_sign_language,
        [FaUnicodeValue("\uf08b")] fa_sign_out,
        [FaUnicodeValue("\uf012")] fa_signal,
        [FaUnicodeValue("\uf2a7")] fa_signing,
        [FaUnicodeValue("\uf215")] fa_simplybuilt,
        [FaUnicodeValue("\uf0e8")] fa_sitemap,
        [FaUnicodeValue("\uf216")] fa_skyatlas,
        [FaUnicodeValue("\uf17e")] fa_skype,
        [FaUnicodeValue("\uf198")] fa_slack,
        [FaUnicodeValue("\uf1de")] fa_sliders,
        [FaUnicodeValue("\uf1e7")] fa_slideshare,
        [FaUnicodeValue("\uf118")] fa_smile_o,
        [FaUnicodeValue("\uf2ab")] fa_snapchat,
        [FaUnicodeValue("\uf2ac")] fa_snapchat_ghost,
        [FaUnicodeValue("\uf2ad")] fa_snapchat_square,
        [FaUnicodeValue("\uf2dc")] fa_snowflake_o,
        [FaUnicodeValue("\uf1e3")] fa_soccer_ball_o,
        /// <summary>
        /// fa_sort shares an escape with fa_unsorted, fa_sort_desc with fa_sort_down and
        /// fa_sort_asc with fa_sort_up. The alpha, amount and numeric sort names each have their
        /// own asc and desc characters and no aliases.
        /// </summary>
        [FaUnicodeValue("\uf0dc")] fa_sort,
        [FaUnicodeValue("\uf15d")] fa_sort_alpha_asc,
        [FaUnicodeValue("\uf15e")] fa_sort_alpha_desc,
        [FaUnicodeValue("\uf160")] fa_sort_amount_asc,
        [FaUnicodeValue("\uf161")] fa_sort_amount_desc,
        [FaUnicodeValue("\uf0de")] fa_sort_asc,
        [FaUnicodeValue("\uf0dd")] fa_sort_desc,
        [FaUnicodeValue("\uf0dd")] fa_sort_down,
        [FaUnicodeValue("\uf162")] fa_sort_numeric_asc,
        [FaUnicodeValue("\uf163")] fa_sort_numeric_desc,
        [FaUnicodeValue("\uf0de")] fa_sort_up,
        [FaUnicodeValue("\uf1be")] fa_soundcloud,
        [FaUnicodeValue("\uf197")] fa_space_shuttle,
        [FaUnicodeValue("\uf110")] fa_spinner,
        [FaUnicodeValue("\uf1b1")] fa_spoon,
        [FaUnicodeValue("\uf1bc")] fa_spotify,
        [FaUnicodeValue("\uf0c8")] fa_square,
        [FaUnicodeValue("\uf096")] fa_square_o,
        [FaUnicodeValue("\uf18d")] fa_stack_exchange,
        [FaUnicodeValue("\uf16c")] fa_stack_overflow,
        [FaUnicodeValue("\uf005")] fa_star,
        [FaUnicodeValue("\uf089")] fa_star_half,
        /// <summary>
        /// fa_star_half_empty, fa_star_half_full and fa_star_half_o share one escape, while
        /// fa_star_half just above carries a different one, so the three suffixed names are not
        /// interchangeable with the bare name.
        /// </summary>
        [FaUnicodeValue("\uf123")] fa_star_half_empty,
        [FaUnicodeValue("\uf123")] fa_star_half_full,
        [FaUnicodeValue("\uf123")] fa_star_half_o,
        [FaUnicodeValue("\uf006")] fa_star_o,
        [FaUnicodeValue("\uf1b6")] fa_steam,
        [FaUnicodeValue("\uf1b7")] fa_steam_square,
        [FaUnicodeValue("\uf048")] fa_step_backward,
        [FaUnicodeValue("\uf051")] fa_step_forward,
        [FaUnicodeValue("\uf0f1")] fa_stethoscope,
        [FaUnicodeValue("\uf249")] fa_sticky_note,
        [FaUnicodeValue("\uf24a")] fa_sticky_note_o,
        [FaUnicodeValue("\uf04d")] fa_stop,
        [FaUnicodeValue("\uf28d")] fa_stop_circle,
        [FaUnicodeValue("\uf28e")] fa_stop_circle_o,
        [FaUnicodeValue("\uf21d")] fa_street_view,
        [FaUnicodeValue("\uf0cc")] fa_strikethrough,
        [FaUnicodeValue("\uf1a4")] fa_stumbleupon,
        [FaUnicodeValue("\uf1a3")] fa_stumbleupon_circle,
        [FaUnicodeValue("\uf12c")] fa_subscript,
        [FaUnicodeValue("\uf239")] fa_subway,
        [FaUnicodeValue("\uf0f2")] fa_suitcase,
        [FaUnicodeValue("\uf185")] fa_sun_o,
        [FaUnicodeValue("\uf2dd")] fa_superpowers,
        [FaUnicodeValue("\uf12b")] fa_superscript,
        [FaUnicodeValue("\uf1cd")] fa_support,
        [FaUnicodeValue("\uf0ce")] fa_table,
        [FaUnicodeValue("\uf10a")] fa_tablet,
        [FaUnicodeValue("\uf0e4")] fa_tachometer,
        [FaUnicodeValue("\uf02b")] fa_tag,
        [FaUnicodeValue("\uf02c")] fa_tags,
        [FaUnicodeValue("\uf0ae")] fa_tasks,
        [FaUnicodeValue("\uf1ba")] fa_taxi,
        [FaUnicodeValue("\uf2c6")] fa_telegram,
        [FaUnicodeValue("\uf26c")] fa_television,
        [FaUnicodeValue("\uf1d5")] fa_tencent_weibo,
        [FaUnicodeValue("\uf120")] fa_terminal,
        [FaUnicodeValue("\uf034")] fa_text_height,
        [FaUnicodeValue("\uf035")] fa_text_width,
        [FaUnicodeValue("\uf00a")] fa_th,
        [FaUnicodeValue("\uf009")] fa_th_large,
        [FaUnicodeValue("\uf00b")] fa_th_list,
        [FaUnicodeValue("\uf2b2")] fa_themeisle,
        /// <summary>
        /// The thermometer names follow the battery pattern: fa_thermometer, fa_thermometer_4 and
        /// fa_thermometer_full share an escape, with _0 matching _empty, _1 _quarter, _2 _half and
        /// _3 _three_quarters. As worked values, fa_thermometer is 666, fa_thermometer_4 is 671 and
        /// fa_thermometer_full is 673.
        /// </summary>
        [FaUnicodeValue("\uf2c7")] fa_thermometer,
        [FaUnicodeValue("\uf2cb")] fa_thermometer_0,
        [FaUnicodeValue("\uf2ca")] fa_thermometer_1,
        [FaUnicodeValue("\uf2c9")] fa_thermometer_2,
        [FaUnicodeValue("\uf2c8")] fa_thermometer_3,
        [FaUnicodeValue("\uf2c7")] fa_thermometer_4,
        [FaUnicodeValue("\uf2cb")] fa_thermometer_empty,
        [FaUnicodeValue("\uf2c7")] fa_thermometer_full,
        [FaUnicodeValue("\uf2c9")] fa_thermometer_half,
        [FaUnicodeValue("\uf2ca")] fa_thermometer_quarter,
        [FaUnicodeValue("\uf2c8")] fa_thermometer_three_quarters,
        [FaUnicodeValue("\uf08d")] fa_thumb_tack,
        [FaUnicodeValue("\uf165")] fa_thumbs_down,
        [FaUnicodeValue("\uf088")] fa_thumbs_o_down,
        [FaUnicodeValue("\uf087")] fa_thumbs_o_up,
        [FaUnicodeValue("\uf164")] fa_thumbs_up,
        [FaUnicodeValue("\uf145")] fa_ticket,
        [FaUnicodeValue("\uf00d")] fa_times,
        [FaUnicodeValue("\uf057")] fa_times_circle,
        [FaUnicodeValue("\uf05c")] fa_times_circle_o,
        /// <summary>
        /// fa_times_rectangle and fa_times_rectangle_o carry the escapes that fa_window_close and
        /// fa_window_close_o use. fa_times, fa_times_circle and fa_times_circle_o are separate
        /// characters from these.
        /// </summary>
        [FaUnicodeValue("\uf2d3")] fa_times_rectangle,
        [FaUnicodeValue("\uf2d4")] fa_times_rectangle_o,
        [FaUnicodeValue("\uf043")] fa_tint,
        /// <summary>
        /// The four toggle directions reuse the caret_square_o escapes: fa_toggle_down matches
        /// fa_caret_square_o_down, and left, right and up match likewise. fa_toggle_off and
        /// fa_toggle_on carry their own characters.
        /// </summary>
        [FaUnicodeValue("\uf150")] fa_toggle_down,
        [FaUnicodeValue("\uf191")] fa_toggle_left,
        [FaUnicodeValue("\uf204")] fa_toggle_off,
        [FaUnicodeValue("\uf205")] fa_toggle_on,
        [FaUnicodeValue("\uf152")] fa_toggle_right,
        [FaUnicodeValue("\uf151")] fa_toggle_up,
        [FaUnicodeValue("\uf25c")] fa_trademark,
        [FaUnicodeValue("\uf238")] fa_train,
        [FaUnicodeValue("\uf224")] fa_transgender,
        [FaUnicodeValue("\uf225")] fa_transgender_alt,
        [FaUnicodeValue("\uf1f8")] fa_trash,
        [FaUnicodeValue("\uf014")] fa_trash_o,
        [FaUnicodeValue("\uf1bb")] fa_tree,
        [FaUnicodeValue("\uf181")] fa_trello,
        [FaUnicodeValue("\uf262")] fa_tripadvisor,
        [FaUnicodeValue("\uf091")] fa_trophy,
        [FaUnicodeValue("\uf0d1")] fa_truck,
        [FaUnicodeValue("\uf195")] fa_try,
        [FaUnicodeValue("\uf1e4")] fa_tty,
        [FaUnicodeValue("\uf173")] fa_tumblr,
        [FaUnicodeValue("\uf174")] fa_tumblr_square,
        [FaUnicodeValue("\uf195")] fa_turkish_lira,
        [FaUnicodeValue("\uf26c")] fa_tv,
        [FaUnicodeValue("\uf1e8")] fa_twitch,
        [FaUnicodeValue("\uf099")] fa_twitter,
        [FaUnicodeValue("\uf081")] fa_twitter_square,
        [FaUnicodeValue("\uf0e9")] fa_umbrella,
        [FaUnicodeValue("\uf0cd")] fa_underline,
        [FaUnicodeValue("\uf0e2")] fa_undo,
        [FaUnicodeValue("\uf29a")] fa_universal_access,
        [FaUnicodeValue("\uf19c")] fa_university,
        [FaUnicodeValue("\uf127")] fa_unlink,
        [FaUnicodeValue("\uf09c")] fa_unlock,
        [FaUnicodeValue("\uf13e")] fa_unlock_alt,
        [FaUnicodeValue("\uf0dc")] fa_unsorted,
        [FaUnicodeValue("\uf093")] fa_upload,
        [FaUnicodeValue("\uf287")] fa_usb,
        [FaUnicodeValue("\uf155")] fa_usd,
        [FaUnicodeValue("\uf007")] fa_user,
        [FaUnicodeValue("\uf2bd")] fa_user_circle,
        [FaUnicodeValue("\uf2be")] fa_user_circle_o,
        [FaUnicodeValue("\uf0f0")] fa_user_md,
        [FaUnicodeValue("\uf2c0")] fa_user_o,
        [FaUnicodeValue("\uf234")] fa_user_plus,
        [FaUnicodeValue("\uf21b")] fa_user_secret,
        [FaUnicodeValue("\uf235")] fa_user_times,
        [FaUnicodeValue("\uf0c0")] fa_users,
        [FaUnicodeValue("\uf2bb")] fa_vcard,
        [FaUnicodeValue("\uf2bc")] fa_vcard_o,
        [FaUnicodeValue("\uf221")] fa_venus,
        [FaUnicodeValue("\uf226")] fa_venus_double,
        [FaUnicodeValue("\uf228")] fa_venus_mars,
        [FaUnicodeValue("\uf237")] fa_viacoin,
        [FaUnicodeValue("\uf2a9")] fa_viadeo,
        [FaUnicodeValue("\uf2aa")] fa_viadeo_square,
        [FaUnicodeValue("\uf03d")] fa_video_camera,
        [FaUnicodeValue("\uf27d")] fa_vimeo,
        [FaUnicodeValue("\uf194")] fa_vimeo_square,
        [FaUnicodeValue("\uf1ca")] fa_vine,
        [FaUnicodeValue("\uf189")] fa_vk,
        [FaUnicodeValue("\uf2a0")] fa_volume_control_phone,
        [FaUnicodeValue("\uf027")] fa_volume_down,
        [FaUnicodeValue("\uf026")] fa_volume_off,
        [FaUnicodeValue("\uf028")] fa_volume_up,
        [FaUnicodeValue("\uf071")] fa_warning,
        [FaUnicodeValue("\uf1d7")] fa_wechat,
        [FaUnicodeValue("\uf18a")] fa_weibo,
        [FaUnicodeValue("\uf1d7")] fa_weixin,
        [FaUnicodeValue("\uf232")] fa_whatsapp,
        [FaUnicodeValue("\uf193")] fa_wheelchair,
        [FaUnicodeValue("\uf29b")] fa_wheelchair_alt,
        [FaUnicodeValue("\uf1eb")] fa_wifi,
        [FaUnicodeValue("\uf266")] fa_wikipedia_w,
        [FaUnicodeValue("\uf2d3")] fa_window_close,
        [FaUnicodeValue("\uf2d4")] fa_window_close_o,
        [FaUnicodeValue("\uf2d0")] fa_window_maximize,
        [FaUnicodeValue("\uf2d1")] fa_window_minimize,
        [FaUnicodeValue("\uf2d2")] fa_window_restore,
        [FaUnicodeValue("\uf17a")] fa_windows,
        [FaUnicodeValue("\uf159")] fa_won,
        [FaUnicodeValue("\uf19a")] fa_wordpress,
        [FaUnicodeValue("\uf297")] fa_wpbeginner,
        [FaUnicodeValue("\uf2de")] fa_wpexplorer,
        [FaUnicodeValue("\uf298")] fa_wpforms,
        [FaUnicodeValue("\uf0ad")] fa_wrench,
        [FaUnicodeValue("\uf168")] fa_xing,
        [FaUnicodeValue("\uf169")] fa_xing_square,
        /// <summary>
        /// fa_y_combinator shares its escape with fa_yc, and fa_y_combinator_square with
        /// fa_yc_square and also with fa_hacker_news much earlier in the list.
        /// </summary>
        [FaUnicodeValue("\uf23b")] fa_y_combinator,
        [FaUnicodeValue("\uf1d4")] fa_y_combinator_square,
        [FaUnicodeValue("\uf19e")] fa_yahoo,
        [FaUnicodeValue("\uf23b")] fa_yc,
        [FaUnicodeValue("\uf1d4")] fa_yc_square,
        [FaUnicodeValue("\uf1e9")] fa_yelp,
        [FaUnicodeValue("\uf157")] fa_yen,
        [FaUnicodeValue("\uf2b1")] fa_yoast,
        [FaUnicodeValue("\uf167")] fa_youtube,
        [FaUnicodeValue("\uf16a")] fa_youtube_play,
        /// <summary>
        /// fa_youtube_square ends the sorted run at value 786; everything below it is outside the
        /// alphabetical order, so a name added in sorted position belongs above this line and
        /// shifts the trailing block's numbers too.
        /// </summary>
        [FaUnicodeValue("\uf166")] fa_youtube_square,
        // Names the app uses from another version of this list, each with the glyph of its nearest name above.
        [FaUnicodeValue("\uf10c")] circle,
        /// <summary>
        /// circle, just above, is 787 and solidCircle is 788, carrying the escapes of fa_circle_o
        /// (156) and fa_circle (155). These two names drop the fa_ prefix and use mixed case, so
        /// any code that filters names by that prefix will skip them.
        /// </summary>
        [FaUnicodeValue("\uf111")] solidCircle,
        /// <summary>
        /// fa_thin_arrow_up is 789 and reuses fa_arrow_up's escape (40); fa_thin_arrow_down below
        /// is 790 and reuses fa_arrow_down's (37). Despite the names, the attribute strings are
        /// identical to the plain arrows, so both forms render the same character.
        /// </summary>
        [FaUnicodeValue("\uf062")] fa_thin_arrow_up,
        [FaUnicodeValue("\uf063")] fa_thin_arrow_down,
        /// <summary>
        /// Save is 791 and carries the same escape as fa_floppy_o and fa_save. It is the only
        /// member name here that starts with an uppercase letter.
        /// </summary>
        [FaUnicodeValue("\uf0c7")] Save,
        /// <summary>
        /// fa_debug is 792 and reuses the escape of fa_bug (100); there is no separate character
        /// for it.
        /// </summary>
        [FaUnicodeValue("\uf188")] fa_debug,
        /// <summary>
        /// icon_close is 793, the highest defined value, and shares its escape with fa_close,
        /// fa_remove and fa_times. A cast such as (FaLabelNames)794 fails Enum.IsDefined and its
        /// ToString gives "794", so a reflection lookup of the field by name finds no field and no
        /// attribute. This line has no trailing comma, so appending a member needs one added here
        /// first.
        /// </summary>
        [FaUnicodeValue("\uf00d")] icon_close
    }
}
