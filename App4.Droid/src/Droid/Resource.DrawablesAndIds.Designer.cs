#pragma warning disable 1591

namespace App4.Droid {
    
    
    public partial class Resource {
        
        public partial class Drawable {
            
            // aapt resource value: 0x7f020000
            public const int abc_ab_share_pack_mtrl_alpha = 2130837504;
            
            // aapt resource value: 0x7f020001
            public const int abc_action_bar_item_background_material = 2130837505;
            
            // aapt resource value: 0x7f020002
            public const int abc_btn_borderless_material = 2130837506;
            
            // aapt resource value: 0x7f020003
            public const int abc_btn_check_material = 2130837507;
            
            // aapt resource value: 0x7f020004
            public const int abc_btn_check_to_on_mtrl_000 = 2130837508;
            
            // aapt resource value: 0x7f020005
            public const int abc_btn_check_to_on_mtrl_015 = 2130837509;
            
            // aapt resource value: 0x7f020006
            public const int abc_btn_colored_material = 2130837510;
            
            // aapt resource value: 0x7f020007
            public const int abc_btn_default_mtrl_shape = 2130837511;
            
            // aapt resource value: 0x7f020008
            public const int abc_btn_radio_material = 2130837512;
            
            // aapt resource value: 0x7f020009
            public const int abc_btn_radio_to_on_mtrl_000 = 2130837513;
            
            // aapt resource value: 0x7f02000a
            public const int abc_btn_radio_to_on_mtrl_015 = 2130837514;
            
            // aapt resource value: 0x7f02000b
            public const int abc_btn_switch_to_on_mtrl_00001 = 2130837515;
            
            // aapt resource value: 0x7f02000c
            public const int abc_btn_switch_to_on_mtrl_00012 = 2130837516;
            
            // aapt resource value: 0x7f02000d
            public const int abc_cab_background_internal_bg = 2130837517;
            
            // aapt resource value: 0x7f02000e
            public const int abc_cab_background_top_material = 2130837518;
            
            // aapt resource value: 0x7f02000f
            public const int abc_cab_background_top_mtrl_alpha = 2130837519;
            
            // aapt resource value: 0x7f020010
            public const int abc_control_background_material = 2130837520;
            
            // aapt resource value: 0x7f020011
            public const int abc_dialog_material_background = 2130837521;
            
            // aapt resource value: 0x7f020012
            public const int abc_edit_text_material = 2130837522;
            
            // aapt resource value: 0x7f020013
            public const int abc_ic_ab_back_material = 2130837523;
            
            // aapt resource value: 0x7f020014
            public const int abc_ic_arrow_drop_right_black_24dp = 2130837524;
            
            // aapt resource value: 0x7f020015
            public const int abc_ic_clear_material = 2130837525;
            
            // aapt resource value: 0x7f020016
            public const int abc_ic_commit_search_api_mtrl_alpha = 2130837526;
            
            // aapt resource value: 0x7f020017
            public const int abc_ic_go_search_api_material = 2130837527;
            
            // aapt resource value: 0x7f020018
            public const int abc_ic_menu_copy_mtrl_am_alpha = 2130837528;
            
            // aapt resource value: 0x7f020019
            public const int abc_ic_menu_cut_mtrl_alpha = 2130837529;
            
            // aapt resource value: 0x7f02001a
            public const int abc_ic_menu_overflow_material = 2130837530;
            
            // aapt resource value: 0x7f02001b
            public const int abc_ic_menu_paste_mtrl_am_alpha = 2130837531;
            
            // aapt resource value: 0x7f02001c
            public const int abc_ic_menu_selectall_mtrl_alpha = 2130837532;
            
            // aapt resource value: 0x7f02001d
            public const int abc_ic_menu_share_mtrl_alpha = 2130837533;
            
            // aapt resource value: 0x7f02001e
            public const int abc_ic_search_api_material = 2130837534;
            
            // aapt resource value: 0x7f02001f
            public const int abc_ic_star_black_16dp = 2130837535;
            
            // aapt resource value: 0x7f020020
            public const int abc_ic_star_black_36dp = 2130837536;
            
            // aapt resource value: 0x7f020021
            public const int abc_ic_star_black_48dp = 2130837537;
            
            // aapt resource value: 0x7f020022
            public const int abc_ic_star_half_black_16dp = 2130837538;
            
            // aapt resource value: 0x7f020023
            public const int abc_ic_star_half_black_36dp = 2130837539;
            
            // aapt resource value: 0x7f020024
            public const int abc_ic_star_half_black_48dp = 2130837540;
            
            // aapt resource value: 0x7f020025
            public const int abc_ic_voice_search_api_material = 2130837541;
            
            // aapt resource value: 0x7f020026
            public const int abc_item_background_holo_dark = 2130837542;
            
            // aapt resource value: 0x7f020027
            public const int abc_item_background_holo_light = 2130837543;
            
            // aapt resource value: 0x7f020028
            public const int abc_list_divider_material = 2130837544;
            
            // aapt resource value: 0x7f020029
            public const int abc_list_divider_mtrl_alpha = 2130837545;
            
            // aapt resource value: 0x7f02002a
            public const int abc_list_focused_holo = 2130837546;
            
            // aapt resource value: 0x7f02002b
            public const int abc_list_longpressed_holo = 2130837547;
            
            // aapt resource value: 0x7f02002c
            public const int abc_list_pressed_holo_dark = 2130837548;
            
            // aapt resource value: 0x7f02002d
            public const int abc_list_pressed_holo_light = 2130837549;
            
            // aapt resource value: 0x7f02002e
            public const int abc_list_selector_background_transition_holo_dark = 2130837550;
            
            // aapt resource value: 0x7f02002f
            public const int abc_list_selector_background_transition_holo_light = 2130837551;
            
            // aapt resource value: 0x7f020030
            public const int abc_list_selector_disabled_holo_dark = 2130837552;
            
            // aapt resource value: 0x7f020031
            public const int abc_list_selector_disabled_holo_light = 2130837553;
            
            // aapt resource value: 0x7f020032
            public const int abc_list_selector_holo_dark = 2130837554;
            
            // aapt resource value: 0x7f020033
            public const int abc_list_selector_holo_light = 2130837555;
            
            // aapt resource value: 0x7f020034
            public const int abc_menu_hardkey_panel_mtrl_mult = 2130837556;
            
            // aapt resource value: 0x7f020035
            public const int abc_popup_background_mtrl_mult = 2130837557;
            
            // aapt resource value: 0x7f020036
            public const int abc_ratingbar_indicator_material = 2130837558;
            
            // aapt resource value: 0x7f020037
            public const int abc_ratingbar_material = 2130837559;
            
            // aapt resource value: 0x7f020038
            public const int abc_ratingbar_small_material = 2130837560;
            
            // aapt resource value: 0x7f020039
            public const int abc_scrubber_control_off_mtrl_alpha = 2130837561;
            
            // aapt resource value: 0x7f02003a
            public const int abc_scrubber_control_to_pressed_mtrl_000 = 2130837562;
            
            // aapt resource value: 0x7f02003b
            public const int abc_scrubber_control_to_pressed_mtrl_005 = 2130837563;
            
            // aapt resource value: 0x7f02003c
            public const int abc_scrubber_primary_mtrl_alpha = 2130837564;
            
            // aapt resource value: 0x7f02003d
            public const int abc_scrubber_track_mtrl_alpha = 2130837565;
            
            // aapt resource value: 0x7f02003e
            public const int abc_seekbar_thumb_material = 2130837566;
            
            // aapt resource value: 0x7f02003f
            public const int abc_seekbar_tick_mark_material = 2130837567;
            
            // aapt resource value: 0x7f020040
            public const int abc_seekbar_track_material = 2130837568;
            
            // aapt resource value: 0x7f020041
            public const int abc_spinner_mtrl_am_alpha = 2130837569;
            
            // aapt resource value: 0x7f020042
            public const int abc_spinner_textfield_background_material = 2130837570;
            
            // aapt resource value: 0x7f020043
            public const int abc_switch_thumb_material = 2130837571;
            
            // aapt resource value: 0x7f020044
            public const int abc_switch_track_mtrl_alpha = 2130837572;
            
            // aapt resource value: 0x7f020045
            public const int abc_tab_indicator_material = 2130837573;
            
            // aapt resource value: 0x7f020046
            public const int abc_tab_indicator_mtrl_alpha = 2130837574;
            
            // aapt resource value: 0x7f020047
            public const int abc_text_cursor_material = 2130837575;
            
            // aapt resource value: 0x7f020048
            public const int abc_text_select_handle_left_mtrl_dark = 2130837576;
            
            // aapt resource value: 0x7f020049
            public const int abc_text_select_handle_left_mtrl_light = 2130837577;
            
            // aapt resource value: 0x7f02004a
            public const int abc_text_select_handle_middle_mtrl_dark = 2130837578;
            
            // aapt resource value: 0x7f02004b
            public const int abc_text_select_handle_middle_mtrl_light = 2130837579;
            
            // aapt resource value: 0x7f02004c
            public const int abc_text_select_handle_right_mtrl_dark = 2130837580;
            
            // aapt resource value: 0x7f02004d
            public const int abc_text_select_handle_right_mtrl_light = 2130837581;
            
            // aapt resource value: 0x7f02004e
            public const int abc_textfield_activated_mtrl_alpha = 2130837582;
            
            // aapt resource value: 0x7f02004f
            public const int abc_textfield_default_mtrl_alpha = 2130837583;
            
            // aapt resource value: 0x7f020050
            public const int abc_textfield_search_activated_mtrl_alpha = 2130837584;
            
            // aapt resource value: 0x7f020051
            public const int abc_textfield_search_default_mtrl_alpha = 2130837585;
            
            // aapt resource value: 0x7f020052
            public const int abc_textfield_search_material = 2130837586;
            
            // aapt resource value: 0x7f020053
            public const int abc_vector_test = 2130837587;
            
            // aapt resource value: 0x7f020054
            public const int avd_hide_password = 2130837588;
            
            // aapt resource value: 0x7f020137
            public const int avd_hide_password_1 = 2130837815;
            
            // aapt resource value: 0x7f020138
            public const int avd_hide_password_2 = 2130837816;
            
            // aapt resource value: 0x7f020139
            public const int avd_hide_password_3 = 2130837817;
            
            // aapt resource value: 0x7f020055
            public const int avd_show_password = 2130837589;
            
            // aapt resource value: 0x7f02013a
            public const int avd_show_password_1 = 2130837818;
            
            // aapt resource value: 0x7f02013b
            public const int avd_show_password_2 = 2130837819;
            
            // aapt resource value: 0x7f02013c
            public const int avd_show_password_3 = 2130837820;
            
            // aapt resource value: 0x7f020056
            public const int background_colour = 2130837590;
            
            // aapt resource value: 0x7f020057
            public const int design_bottom_navigation_item_background = 2130837591;
            
            // aapt resource value: 0x7f020058
            public const int design_fab_background = 2130837592;
            
            // aapt resource value: 0x7f020059
            public const int design_ic_visibility = 2130837593;
            
            // aapt resource value: 0x7f02005a
            public const int design_ic_visibility_off = 2130837594;
            
            // aapt resource value: 0x7f02005b
            public const int design_password_eye = 2130837595;
            
            // aapt resource value: 0x7f02005c
            public const int design_snackbar_background = 2130837596;
            
            // aapt resource value: 0x7f02005d
            public const int ic_audiotrack_dark = 2130837597;
            
            // aapt resource value: 0x7f02005e
            public const int ic_audiotrack_light = 2130837598;
            
            // aapt resource value: 0x7f02005f
            public const int ic_dialog_close_dark = 2130837599;
            
            // aapt resource value: 0x7f020060
            public const int ic_dialog_close_light = 2130837600;
            
            // aapt resource value: 0x7f020061
            public const int ic_group_collapse_00 = 2130837601;
            
            // aapt resource value: 0x7f020062
            public const int ic_group_collapse_01 = 2130837602;
            
            // aapt resource value: 0x7f020063
            public const int ic_group_collapse_02 = 2130837603;
            
            // aapt resource value: 0x7f020064
            public const int ic_group_collapse_03 = 2130837604;
            
            // aapt resource value: 0x7f020065
            public const int ic_group_collapse_04 = 2130837605;
            
            // aapt resource value: 0x7f020066
            public const int ic_group_collapse_05 = 2130837606;
            
            // aapt resource value: 0x7f020067
            public const int ic_group_collapse_06 = 2130837607;
            
            // aapt resource value: 0x7f020068
            public const int ic_group_collapse_07 = 2130837608;
            
            // aapt resource value: 0x7f020069
            public const int ic_group_collapse_08 = 2130837609;
            
            // aapt resource value: 0x7f02006a
            public const int ic_group_collapse_09 = 2130837610;
            
            // aapt resource value: 0x7f02006b
            public const int ic_group_collapse_10 = 2130837611;
            
            // aapt resource value: 0x7f02006c
            public const int ic_group_collapse_11 = 2130837612;
            
            // aapt resource value: 0x7f02006d
            public const int ic_group_collapse_12 = 2130837613;
            
            // aapt resource value: 0x7f02006e
            public const int ic_group_collapse_13 = 2130837614;
            
            // aapt resource value: 0x7f02006f
            public const int ic_group_collapse_14 = 2130837615;
            
            // aapt resource value: 0x7f020070
            public const int ic_group_collapse_15 = 2130837616;
            
            // aapt resource value: 0x7f020071
            public const int ic_group_expand_00 = 2130837617;
            
            // aapt resource value: 0x7f020072
            public const int ic_group_expand_01 = 2130837618;
            
            // aapt resource value: 0x7f020073
            public const int ic_group_expand_02 = 2130837619;
            
            // aapt resource value: 0x7f020074
            public const int ic_group_expand_03 = 2130837620;
            
            // aapt resource value: 0x7f020075
            public const int ic_group_expand_04 = 2130837621;
            
            // aapt resource value: 0x7f020076
            public const int ic_group_expand_05 = 2130837622;
            
            // aapt resource value: 0x7f020077
            public const int ic_group_expand_06 = 2130837623;
            
            // aapt resource value: 0x7f020078
            public const int ic_group_expand_07 = 2130837624;
            
            // aapt resource value: 0x7f020079
            public const int ic_group_expand_08 = 2130837625;
            
            // aapt resource value: 0x7f02007a
            public const int ic_group_expand_09 = 2130837626;
            
            // aapt resource value: 0x7f02007b
            public const int ic_group_expand_10 = 2130837627;
            
            // aapt resource value: 0x7f02007c
            public const int ic_group_expand_11 = 2130837628;
            
            // aapt resource value: 0x7f02007d
            public const int ic_group_expand_12 = 2130837629;
            
            // aapt resource value: 0x7f02007e
            public const int ic_group_expand_13 = 2130837630;
            
            // aapt resource value: 0x7f02007f
            public const int ic_group_expand_14 = 2130837631;
            
            // aapt resource value: 0x7f020080
            public const int ic_group_expand_15 = 2130837632;
            
            // aapt resource value: 0x7f020081
            public const int ic_media_pause_dark = 2130837633;
            
            // aapt resource value: 0x7f020082
            public const int ic_media_pause_light = 2130837634;
            
            // aapt resource value: 0x7f020083
            public const int ic_media_play_dark = 2130837635;
            
            // aapt resource value: 0x7f020084
            public const int ic_media_play_light = 2130837636;
            
            // aapt resource value: 0x7f020085
            public const int ic_media_stop_dark = 2130837637;
            
            // aapt resource value: 0x7f020086
            public const int ic_media_stop_light = 2130837638;
            
            // aapt resource value: 0x7f020087
            public const int ic_mr_button_connected_00_dark = 2130837639;
            
            // aapt resource value: 0x7f020088
            public const int ic_mr_button_connected_00_light = 2130837640;
            
            // aapt resource value: 0x7f020089
            public const int ic_mr_button_connected_01_dark = 2130837641;
            
            // aapt resource value: 0x7f02008a
            public const int ic_mr_button_connected_01_light = 2130837642;
            
            // aapt resource value: 0x7f02008b
            public const int ic_mr_button_connected_02_dark = 2130837643;
            
            // aapt resource value: 0x7f02008c
            public const int ic_mr_button_connected_02_light = 2130837644;
            
            // aapt resource value: 0x7f02008d
            public const int ic_mr_button_connected_03_dark = 2130837645;
            
            // aapt resource value: 0x7f02008e
            public const int ic_mr_button_connected_03_light = 2130837646;
            
            // aapt resource value: 0x7f02008f
            public const int ic_mr_button_connected_04_dark = 2130837647;
            
            // aapt resource value: 0x7f020090
            public const int ic_mr_button_connected_04_light = 2130837648;
            
            // aapt resource value: 0x7f020091
            public const int ic_mr_button_connected_05_dark = 2130837649;
            
            // aapt resource value: 0x7f020092
            public const int ic_mr_button_connected_05_light = 2130837650;
            
            // aapt resource value: 0x7f020093
            public const int ic_mr_button_connected_06_dark = 2130837651;
            
            // aapt resource value: 0x7f020094
            public const int ic_mr_button_connected_06_light = 2130837652;
            
            // aapt resource value: 0x7f020095
            public const int ic_mr_button_connected_07_dark = 2130837653;
            
            // aapt resource value: 0x7f020096
            public const int ic_mr_button_connected_07_light = 2130837654;
            
            // aapt resource value: 0x7f020097
            public const int ic_mr_button_connected_08_dark = 2130837655;
            
            // aapt resource value: 0x7f020098
            public const int ic_mr_button_connected_08_light = 2130837656;
            
            // aapt resource value: 0x7f020099
            public const int ic_mr_button_connected_09_dark = 2130837657;
            
            // aapt resource value: 0x7f02009a
            public const int ic_mr_button_connected_09_light = 2130837658;
            
            // aapt resource value: 0x7f02009b
            public const int ic_mr_button_connected_10_dark = 2130837659;
            
            // aapt resource value: 0x7f02009c
            public const int ic_mr_button_connected_10_light = 2130837660;
            
            // aapt resource value: 0x7f02009d
            public const int ic_mr_button_connected_11_dark = 2130837661;
            
            // aapt resource value: 0x7f02009e
            public const int ic_mr_button_connected_11_light = 2130837662;
            
            // aapt resource value: 0x7f02009f
            public const int ic_mr_button_connected_12_dark = 2130837663;
            
            // aapt resource value: 0x7f0200a0
            public const int ic_mr_button_connected_12_light = 2130837664;
            
            // aapt resource value: 0x7f0200a1
            public const int ic_mr_button_connected_13_dark = 2130837665;
            
            // aapt resource value: 0x7f0200a2
            public const int ic_mr_button_connected_13_light = 2130837666;
            
            // aapt resource value: 0x7f0200a3
            public const int ic_mr_button_connected_14_dark = 2130837667;
            
            // aapt resource value: 0x7f0200a4
            public const int ic_mr_button_connected_14_light = 2130837668;
            
            // aapt resource value: 0x7f0200a5
            public const int ic_mr_button_connected_15_dark = 2130837669;
            
            // aapt resource value: 0x7f0200a6
            public const int ic_mr_button_connected_15_light = 2130837670;
            
            // aapt resource value: 0x7f0200a7
            public const int ic_mr_button_connected_16_dark = 2130837671;
            
            // aapt resource value: 0x7f0200a8
            public const int ic_mr_button_connected_16_light = 2130837672;
            
            // aapt resource value: 0x7f0200a9
            public const int ic_mr_button_connected_17_dark = 2130837673;
            
            // aapt resource value: 0x7f0200aa
            public const int ic_mr_button_connected_17_light = 2130837674;
            
            // aapt resource value: 0x7f0200ab
            public const int ic_mr_button_connected_18_dark = 2130837675;
            
            // aapt resource value: 0x7f0200ac
            public const int ic_mr_button_connected_18_light = 2130837676;
            
            // aapt resource value: 0x7f0200ad
            public const int ic_mr_button_connected_19_dark = 2130837677;
            
            // aapt resource value: 0x7f0200ae
            public const int ic_mr_button_connected_19_light = 2130837678;
            
            // aapt resource value: 0x7f0200af
            public const int ic_mr_button_connected_20_dark = 2130837679;
            
            // aapt resource value: 0x7f0200b0
            public const int ic_mr_button_connected_20_light = 2130837680;
            
            // aapt resource value: 0x7f0200b1
            public const int ic_mr_button_connected_21_dark = 2130837681;
            
            // aapt resource value: 0x7f0200b2
            public const int ic_mr_button_connected_21_light = 2130837682;
            
            // aapt resource value: 0x7f0200b3
            public const int ic_mr_button_connected_22_dark = 2130837683;
            
            // aapt resource value: 0x7f0200b4
            public const int ic_mr_button_connected_22_light = 2130837684;
            
            // aapt resource value: 0x7f0200b5
            public const int ic_mr_button_connected_23_dark = 2130837685;
            
            // aapt resource value: 0x7f0200b6
            public const int ic_mr_button_connected_23_light = 2130837686;
            
            // aapt resource value: 0x7f0200b7
            public const int ic_mr_button_connected_24_dark = 2130837687;
            
            // aapt resource value: 0x7f0200b8
            public const int ic_mr_button_connected_24_light = 2130837688;
            
            // aapt resource value: 0x7f0200b9
            public const int ic_mr_button_connected_25_dark = 2130837689;
            
            // aapt resource value: 0x7f0200ba
            public const int ic_mr_button_connected_25_light = 2130837690;
            
            // aapt resource value: 0x7f0200bb
            public const int ic_mr_button_connected_26_dark = 2130837691;
            
            // aapt resource value: 0x7f0200bc
            public const int ic_mr_button_connected_26_light = 2130837692;
            
            // aapt resource value: 0x7f0200bd
            public const int ic_mr_button_connected_27_dark = 2130837693;
            
            // aapt resource value: 0x7f0200be
            public const int ic_mr_button_connected_27_light = 2130837694;
            
            // aapt resource value: 0x7f0200bf
            public const int ic_mr_button_connected_28_dark = 2130837695;
            
            // aapt resource value: 0x7f0200c0
            public const int ic_mr_button_connected_28_light = 2130837696;
            
            // aapt resource value: 0x7f0200c1
            public const int ic_mr_button_connected_29_dark = 2130837697;
            
            // aapt resource value: 0x7f0200c2
            public const int ic_mr_button_connected_29_light = 2130837698;
            
            // aapt resource value: 0x7f0200c3
            public const int ic_mr_button_connected_30_dark = 2130837699;
            
            // aapt resource value: 0x7f0200c4
            public const int ic_mr_button_connected_30_light = 2130837700;
            
            // aapt resource value: 0x7f0200c5
            public const int ic_mr_button_connecting_00_dark = 2130837701;
            
            // aapt resource value: 0x7f0200c6
            public const int ic_mr_button_connecting_00_light = 2130837702;
            
            // aapt resource value: 0x7f0200c7
            public const int ic_mr_button_connecting_01_dark = 2130837703;
            
            // aapt resource value: 0x7f0200c8
            public const int ic_mr_button_connecting_01_light = 2130837704;
            
            // aapt resource value: 0x7f0200c9
            public const int ic_mr_button_connecting_02_dark = 2130837705;
            
            // aapt resource value: 0x7f0200ca
            public const int ic_mr_button_connecting_02_light = 2130837706;
            
            // aapt resource value: 0x7f0200cb
            public const int ic_mr_button_connecting_03_dark = 2130837707;
            
            // aapt resource value: 0x7f0200cc
            public const int ic_mr_button_connecting_03_light = 2130837708;
            
            // aapt resource value: 0x7f0200cd
            public const int ic_mr_button_connecting_04_dark = 2130837709;
            
            // aapt resource value: 0x7f0200ce
            public const int ic_mr_button_connecting_04_light = 2130837710;
            
            // aapt resource value: 0x7f0200cf
            public const int ic_mr_button_connecting_05_dark = 2130837711;
            
            // aapt resource value: 0x7f0200d0
            public const int ic_mr_button_connecting_05_light = 2130837712;
            
            // aapt resource value: 0x7f0200d1
            public const int ic_mr_button_connecting_06_dark = 2130837713;
            
            // aapt resource value: 0x7f0200d2
            public const int ic_mr_button_connecting_06_light = 2130837714;
            
            // aapt resource value: 0x7f0200d3
            public const int ic_mr_button_connecting_07_dark = 2130837715;
            
            // aapt resource value: 0x7f0200d4
            public const int ic_mr_button_connecting_07_light = 2130837716;
            
            // aapt resource value: 0x7f0200d5
            public const int ic_mr_button_connecting_08_dark = 2130837717;
            
            // aapt resource value: 0x7f0200d6
            public const int ic_mr_button_connecting_08_light = 2130837718;
            
            // aapt resource value: 0x7f0200d7
            public const int ic_mr_button_connecting_09_dark = 2130837719;
            
            // aapt resource value: 0x7f0200d8
            public const int ic_mr_button_connecting_09_light = 2130837720;
            
            // aapt resource value: 0x7f0200d9
            public const int ic_mr_button_connecting_10_dark = 2130837721;
            
            // aapt resource value: 0x7f0200da
            public const int ic_mr_button_connecting_10_light = 2130837722;
            
            // aapt resource value: 0x7f0200db
            public const int ic_mr_button_connecting_11_dark = 2130837723;
            
            // aapt resource value: 0x7f0200dc
            public const int ic_mr_button_connecting_11_light = 2130837724;
            
            // aapt resource value: 0x7f0200dd
            public const int ic_mr_button_connecting_12_dark = 2130837725;
            
            // aapt resource value: 0x7f0200de
            public const int ic_mr_button_connecting_12_light = 2130837726;
            
            // aapt resource value: 0x7f0200df
            public const int ic_mr_button_connecting_13_dark = 2130837727;
            
            // aapt resource value: 0x7f0200e0
            public const int ic_mr_button_connecting_13_light = 2130837728;
            
            // aapt resource value: 0x7f0200e1
            public const int ic_mr_button_connecting_14_dark = 2130837729;
            
            // aapt resource value: 0x7f0200e2
            public const int ic_mr_button_connecting_14_light = 2130837730;
            
            // aapt resource value: 0x7f0200e3
            public const int ic_mr_button_connecting_15_dark = 2130837731;
            
            // aapt resource value: 0x7f0200e4
            public const int ic_mr_button_connecting_15_light = 2130837732;
            
            // aapt resource value: 0x7f0200e5
            public const int ic_mr_button_connecting_16_dark = 2130837733;
            
            // aapt resource value: 0x7f0200e6
            public const int ic_mr_button_connecting_16_light = 2130837734;
            
            // aapt resource value: 0x7f0200e7
            public const int ic_mr_button_connecting_17_dark = 2130837735;
            
            // aapt resource value: 0x7f0200e8
            public const int ic_mr_button_connecting_17_light = 2130837736;
            
            // aapt resource value: 0x7f0200e9
            public const int ic_mr_button_connecting_18_dark = 2130837737;
            
            // aapt resource value: 0x7f0200ea
            public const int ic_mr_button_connecting_18_light = 2130837738;
            
            // aapt resource value: 0x7f0200eb
            public const int ic_mr_button_connecting_19_dark = 2130837739;
            
            // aapt resource value: 0x7f0200ec
            public const int ic_mr_button_connecting_19_light = 2130837740;
            
            // aapt resource value: 0x7f0200ed
            public const int ic_mr_button_connecting_20_dark = 2130837741;
            
            // aapt resource value: 0x7f0200ee
            public const int ic_mr_button_connecting_20_light = 2130837742;
            
            // aapt resource value: 0x7f0200ef
            public const int ic_mr_button_connecting_21_dark = 2130837743;
            
            // aapt resource value: 0x7f0200f0
            public const int ic_mr_button_connecting_21_light = 2130837744;
            
            // aapt resource value: 0x7f0200f1
            public const int ic_mr_button_connecting_22_dark = 2130837745;
            
            // aapt resource value: 0x7f0200f2
            public const int ic_mr_button_connecting_22_light = 2130837746;
            
            // aapt resource value: 0x7f0200f3
            public const int ic_mr_button_connecting_23_dark = 2130837747;
            
            // aapt resource value: 0x7f0200f4
            public const int ic_mr_button_connecting_23_light = 2130837748;
            
            // aapt resource value: 0x7f0200f5
            public const int ic_mr_button_connecting_24_dark = 2130837749;
            
            // aapt resource value: 0x7f0200f6
            public const int ic_mr_button_connecting_24_light = 2130837750;
            
            // aapt resource value: 0x7f0200f7
            public const int ic_mr_button_connecting_25_dark = 2130837751;
            
            // aapt resource value: 0x7f0200f8
            public const int ic_mr_button_connecting_25_light = 2130837752;
            
            // aapt resource value: 0x7f0200f9
            public const int ic_mr_button_connecting_26_dark = 2130837753;
            
            // aapt resource value: 0x7f0200fa
            public const int ic_mr_button_connecting_26_light = 2130837754;
            
            // aapt resource value: 0x7f0200fb
            public const int ic_mr_button_connecting_27_dark = 2130837755;
            
            // aapt resource value: 0x7f0200fc
            public const int ic_mr_button_connecting_27_light = 2130837756;
            
            // aapt resource value: 0x7f0200fd
            public const int ic_mr_button_connecting_28_dark = 2130837757;
            
            // aapt resource value: 0x7f0200fe
            public const int ic_mr_button_connecting_28_light = 2130837758;
            
            // aapt resource value: 0x7f0200ff
            public const int ic_mr_button_connecting_29_dark = 2130837759;
            
            // aapt resource value: 0x7f020100
            public const int ic_mr_button_connecting_29_light = 2130837760;
            
            // aapt resource value: 0x7f020101
            public const int ic_mr_button_connecting_30_dark = 2130837761;
            
            // aapt resource value: 0x7f020102
            public const int ic_mr_button_connecting_30_light = 2130837762;
            
            // aapt resource value: 0x7f020103
            public const int ic_mr_button_disabled_dark = 2130837763;
            
            // aapt resource value: 0x7f020104
            public const int ic_mr_button_disabled_light = 2130837764;
            
            // aapt resource value: 0x7f020105
            public const int ic_mr_button_disconnected_dark = 2130837765;
            
            // aapt resource value: 0x7f020106
            public const int ic_mr_button_disconnected_light = 2130837766;
            
            // aapt resource value: 0x7f020107
            public const int ic_mr_button_grey = 2130837767;
            
            // aapt resource value: 0x7f020108
            public const int ic_mtrl_chip_checked_black = 2130837768;
            
            // aapt resource value: 0x7f020109
            public const int ic_mtrl_chip_checked_circle = 2130837769;
            
            // aapt resource value: 0x7f02010a
            public const int ic_mtrl_chip_close_circle = 2130837770;
            
            // aapt resource value: 0x7f02010b
            public const int ic_vol_type_speaker_dark = 2130837771;
            
            // aapt resource value: 0x7f02010c
            public const int ic_vol_type_speaker_group_dark = 2130837772;
            
            // aapt resource value: 0x7f02010d
            public const int ic_vol_type_speaker_group_light = 2130837773;
            
            // aapt resource value: 0x7f02010e
            public const int ic_vol_type_speaker_light = 2130837774;
            
            // aapt resource value: 0x7f02010f
            public const int ic_vol_type_tv_dark = 2130837775;
            
            // aapt resource value: 0x7f020110
            public const int ic_vol_type_tv_light = 2130837776;
            
            // aapt resource value: 0x7f020111
            public const int Icon = 2130837777;
            
            // aapt resource value: 0x7f020112
            public const int mr_button_connected_dark = 2130837778;
            
            // aapt resource value: 0x7f020113
            public const int mr_button_connected_light = 2130837779;
            
            // aapt resource value: 0x7f020114
            public const int mr_button_connecting_dark = 2130837780;
            
            // aapt resource value: 0x7f020115
            public const int mr_button_connecting_light = 2130837781;
            
            // aapt resource value: 0x7f020116
            public const int mr_button_dark = 2130837782;
            
            // aapt resource value: 0x7f020117
            public const int mr_button_light = 2130837783;
            
            // aapt resource value: 0x7f020118
            public const int mr_dialog_close_dark = 2130837784;
            
            // aapt resource value: 0x7f020119
            public const int mr_dialog_close_light = 2130837785;
            
            // aapt resource value: 0x7f02011a
            public const int mr_dialog_material_background_dark = 2130837786;
            
            // aapt resource value: 0x7f02011b
            public const int mr_dialog_material_background_light = 2130837787;
            
            // aapt resource value: 0x7f02011c
            public const int mr_group_collapse = 2130837788;
            
            // aapt resource value: 0x7f02011d
            public const int mr_group_expand = 2130837789;
            
            // aapt resource value: 0x7f02011e
            public const int mr_media_pause_dark = 2130837790;
            
            // aapt resource value: 0x7f02011f
            public const int mr_media_pause_light = 2130837791;
            
            // aapt resource value: 0x7f020120
            public const int mr_media_play_dark = 2130837792;
            
            // aapt resource value: 0x7f020121
            public const int mr_media_play_light = 2130837793;
            
            // aapt resource value: 0x7f020122
            public const int mr_media_stop_dark = 2130837794;
            
            // aapt resource value: 0x7f020123
            public const int mr_media_stop_light = 2130837795;
            
            // aapt resource value: 0x7f020124
            public const int mr_vol_type_audiotrack_dark = 2130837796;
            
            // aapt resource value: 0x7f020125
            public const int mr_vol_type_audiotrack_light = 2130837797;
            
            // aapt resource value: 0x7f020126
            public const int mtrl_snackbar_background = 2130837798;
            
            // aapt resource value: 0x7f020127
            public const int mtrl_tabs_default_indicator = 2130837799;
            
            // aapt resource value: 0x7f020128
            public const int navigation_empty_icon = 2130837800;
            
            // aapt resource value: 0x7f020129
            public const int notification_action_background = 2130837801;
            
            // aapt resource value: 0x7f02012a
            public const int notification_bg = 2130837802;
            
            // aapt resource value: 0x7f02012b
            public const int notification_bg_low = 2130837803;
            
            // aapt resource value: 0x7f02012c
            public const int notification_bg_low_normal = 2130837804;
            
            // aapt resource value: 0x7f02012d
            public const int notification_bg_low_pressed = 2130837805;
            
            // aapt resource value: 0x7f02012e
            public const int notification_bg_normal = 2130837806;
            
            // aapt resource value: 0x7f02012f
            public const int notification_bg_normal_pressed = 2130837807;
            
            // aapt resource value: 0x7f020130
            public const int notification_icon_background = 2130837808;
            
            // aapt resource value: 0x7f020135
            public const int notification_template_icon_bg = 2130837813;
            
            // aapt resource value: 0x7f020136
            public const int notification_template_icon_low_bg = 2130837814;
            
            // aapt resource value: 0x7f020131
            public const int notification_tile_bg = 2130837809;
            
            // aapt resource value: 0x7f020132
            public const int notify_panel_notification_icon_bg = 2130837810;
            
            // aapt resource value: 0x7f020133
            public const int tooltip_frame_dark = 2130837811;
            
            // aapt resource value: 0x7f020134
            public const int tooltip_frame_light = 2130837812;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }

        public partial class Id {
            
            // aapt resource value: 0x7f090039
            public const int ALT = 2131296313;
            
            // aapt resource value: 0x7f09003a
            public const int CTRL = 2131296314;
            
            // aapt resource value: 0x7f09003b
            public const int FUNCTION = 2131296315;
            
            // aapt resource value: 0x7f09003c
            public const int META = 2131296316;
            
            // aapt resource value: 0x7f09003d
            public const int SHIFT = 2131296317;
            
            // aapt resource value: 0x7f09003e
            public const int SYM = 2131296318;
            
            // aapt resource value: 0x7f0900e4
            public const int action0 = 2131296484;
            
            // aapt resource value: 0x7f09008d
            public const int action_bar = 2131296397;
            
            // aapt resource value: 0x7f090001
            public const int action_bar_activity_content = 2131296257;
            
            // aapt resource value: 0x7f09008c
            public const int action_bar_container = 2131296396;
            
            // aapt resource value: 0x7f090088
            public const int action_bar_root = 2131296392;
            
            // aapt resource value: 0x7f090002
            public const int action_bar_spinner = 2131296258;
            
            // aapt resource value: 0x7f09006a
            public const int action_bar_subtitle = 2131296362;
            
            // aapt resource value: 0x7f090069
            public const int action_bar_title = 2131296361;
            
            // aapt resource value: 0x7f0900e1
            public const int action_container = 2131296481;
            
            // aapt resource value: 0x7f09008e
            public const int action_context_bar = 2131296398;
            
            // aapt resource value: 0x7f0900e8
            public const int action_divider = 2131296488;
            
            // aapt resource value: 0x7f0900e2
            public const int action_image = 2131296482;
            
            // aapt resource value: 0x7f090003
            public const int action_menu_divider = 2131296259;
            
            // aapt resource value: 0x7f090004
            public const int action_menu_presenter = 2131296260;
            
            // aapt resource value: 0x7f09008a
            public const int action_mode_bar = 2131296394;
            
            // aapt resource value: 0x7f090089
            public const int action_mode_bar_stub = 2131296393;
            
            // aapt resource value: 0x7f09006b
            public const int action_mode_close_button = 2131296363;
            
            // aapt resource value: 0x7f0900e3
            public const int action_text = 2131296483;
            
            // aapt resource value: 0x7f0900f1
            public const int actions = 2131296497;
            
            // aapt resource value: 0x7f09006c
            public const int activity_chooser_view_content = 2131296364;
            
            // aapt resource value: 0x7f09002e
            public const int @add = 2131296302;
            
            // aapt resource value: 0x7f09007f
            public const int alertTitle = 2131296383;
            
            // aapt resource value: 0x7f090064
            public const int all = 2131296356;
            
            // aapt resource value: 0x7f09003f
            public const int always = 2131296319;
            
            // aapt resource value: 0x7f090065
            public const int @async = 2131296357;
            
            // aapt resource value: 0x7f09004d
            public const int auto = 2131296333;
            
            // aapt resource value: 0x7f090036
            public const int beginning = 2131296310;
            
            // aapt resource value: 0x7f090066
            public const int blocking = 2131296358;
            
            // aapt resource value: 0x7f090044
            public const int bottom = 2131296324;
            
            // aapt resource value: 0x7f09009d
            public const int bottomtab_navarea = 2131296413;
            
            // aapt resource value: 0x7f09009e
            public const int bottomtab_tabbar = 2131296414;
            
            // aapt resource value: 0x7f0900a0
            public const int browser_actions_header_text = 2131296416;
            
            // aapt resource value: 0x7f0900a2
            public const int browser_actions_menu_item_icon = 2131296418;
            
            // aapt resource value: 0x7f0900a3
            public const int browser_actions_menu_item_text = 2131296419;
            
            // aapt resource value: 0x7f0900a1
            public const int browser_actions_menu_items = 2131296417;
            
            // aapt resource value: 0x7f09009f
            public const int browser_actions_menu_view = 2131296415;
            
            // aapt resource value: 0x7f090072
            public const int buttonPanel = 2131296370;
            
            // aapt resource value: 0x7f0900e5
            public const int cancel_action = 2131296485;
            
            // aapt resource value: 0x7f09004c
            public const int center = 2131296332;
            
            // aapt resource value: 0x7f090051
            public const int center_horizontal = 2131296337;
            
            // aapt resource value: 0x7f090052
            public const int center_vertical = 2131296338;
            
            // aapt resource value: 0x7f090086
            public const int checkbox = 2131296390;
            
            // aapt resource value: 0x7f0900ed
            public const int chronometer = 2131296493;
            
            // aapt resource value: 0x7f090061
            public const int clip_horizontal = 2131296353;
            
            // aapt resource value: 0x7f090062
            public const int clip_vertical = 2131296354;
            
            // aapt resource value: 0x7f090040
            public const int collapseActionView = 2131296320;
            
            // aapt resource value: 0x7f0900a6
            public const int container = 2131296422;
            
            // aapt resource value: 0x7f090082
            public const int content = 2131296386;
            
            // aapt resource value: 0x7f090075
            public const int contentPanel = 2131296373;
            
            // aapt resource value: 0x7f0900a7
            public const int coordinator = 2131296423;
            
            // aapt resource value: 0x7f09007c
            public const int custom = 2131296380;
            
            // aapt resource value: 0x7f09007b
            public const int customPanel = 2131296379;
            
            // aapt resource value: 0x7f09008b
            public const int decor_content_parent = 2131296395;
            
            // aapt resource value: 0x7f09006f
            public const int default_activity_button = 2131296367;
            
            // aapt resource value: 0x7f0900a9
            public const int design_bottom_sheet = 2131296425;
            
            // aapt resource value: 0x7f0900ae
            public const int design_menu_item_action_area = 2131296430;
            
            // aapt resource value: 0x7f0900ad
            public const int design_menu_item_action_area_stub = 2131296429;
            
            // aapt resource value: 0x7f0900ac
            public const int design_menu_item_text = 2131296428;
            
            // aapt resource value: 0x7f0900ab
            public const int design_navigation_view = 2131296427;
            
            // aapt resource value: 0x7f090027
            public const int disableHome = 2131296295;
            
            // aapt resource value: 0x7f09008f
            public const int edit_query = 2131296399;
            
            // aapt resource value: 0x7f090037
            public const int end = 2131296311;
            
            // aapt resource value: 0x7f0900f3
            public const int end_padder = 2131296499;
            
            // aapt resource value: 0x7f090046
            public const int enterAlways = 2131296326;
            
            // aapt resource value: 0x7f090047
            public const int enterAlwaysCollapsed = 2131296327;
            
            // aapt resource value: 0x7f090048
            public const int exitUntilCollapsed = 2131296328;
            
            // aapt resource value: 0x7f09006d
            public const int expand_activities_button = 2131296365;
            
            // aapt resource value: 0x7f090085
            public const int expanded_menu = 2131296389;
            
            // aapt resource value: 0x7f09005e
            public const int fill = 2131296350;
            
            // aapt resource value: 0x7f090063
            public const int fill_horizontal = 2131296355;
            
            // aapt resource value: 0x7f090053
            public const int fill_vertical = 2131296339;
            
            // aapt resource value: 0x7f09005f
            public const int filled = 2131296351;
            
            // aapt resource value: 0x7f09005c
            public const int @fixed = 2131296348;
            
            // aapt resource value: 0x7f0900b0
            public const int flyoutcontent_appbar = 2131296432;
            
            // aapt resource value: 0x7f0900b1
            public const int flyoutcontent_recycler = 2131296433;
            
            // aapt resource value: 0x7f090067
            public const int forever = 2131296359;
            
            // aapt resource value: 0x7f09000a
            public const int ghost_view = 2131296266;
            
            // aapt resource value: 0x7f090081
            public const int group_divider = 2131296385;
            
            // aapt resource value: 0x7f090005
            public const int home = 2131296261;
            
            // aapt resource value: 0x7f090028
            public const int homeAsUp = 2131296296;
            
            // aapt resource value: 0x7f090071
            public const int icon = 2131296369;
            
            // aapt resource value: 0x7f0900f2
            public const int icon_group = 2131296498;
            
            // aapt resource value: 0x7f090041
            public const int ifRoom = 2131296321;
            
            // aapt resource value: 0x7f09006e
            public const int image = 2131296366;
            
            // aapt resource value: 0x7f0900ee
            public const int info = 2131296494;
            
            // aapt resource value: 0x7f090068
            public const int italic = 2131296360;
            
            // aapt resource value: 0x7f090000
            public const int item_touch_helper_previous_elevation = 2131296256;
            
            // aapt resource value: 0x7f09004e
            public const int labeled = 2131296334;
            
            // aapt resource value: 0x7f0900a5
            public const int largeLabel = 2131296421;
            
            // aapt resource value: 0x7f090054
            public const int left = 2131296340;
            
            // aapt resource value: 0x7f09001c
            public const int line1 = 2131296284;
            
            // aapt resource value: 0x7f09001d
            public const int line3 = 2131296285;
            
            // aapt resource value: 0x7f090024
            public const int listMode = 2131296292;
            
            // aapt resource value: 0x7f090070
            public const int list_item = 2131296368;
            
            // aapt resource value: 0x7f0900f4
            public const int main_appbar = 2131296500;
            
            // aapt resource value: 0x7f0900f6
            public const int main_tablayout = 2131296502;
            
            // aapt resource value: 0x7f0900f5
            public const int main_toolbar = 2131296501;
            
            // aapt resource value: 0x7f0900f7
            public const int main_viewpager = 2131296503;
            
            // aapt resource value: 0x7f0900fb
            public const int masked = 2131296507;
            
            // aapt resource value: 0x7f0900e7
            public const int media_actions = 2131296487;
            
            // aapt resource value: 0x7f09009c
            public const int message = 2131296412;
            
            // aapt resource value: 0x7f090038
            public const int middle = 2131296312;
            
            // aapt resource value: 0x7f090059
            public const int mini = 2131296345;
            
            // aapt resource value: 0x7f0900ce
            public const int mr_art = 2131296462;
            
            // aapt resource value: 0x7f0900bf
            public const int mr_cast_checkbox = 2131296447;
            
            // aapt resource value: 0x7f0900b8
            public const int mr_cast_close_button = 2131296440;
            
            // aapt resource value: 0x7f0900b3
            public const int mr_cast_group_icon = 2131296435;
            
            // aapt resource value: 0x7f0900b4
            public const int mr_cast_group_name = 2131296436;
            
            // aapt resource value: 0x7f0900b2
            public const int mr_cast_list = 2131296434;
            
            // aapt resource value: 0x7f0900b7
            public const int mr_cast_meta = 2131296439;
            
            // aapt resource value: 0x7f0900b9
            public const int mr_cast_meta_art = 2131296441;
            
            // aapt resource value: 0x7f0900bb
            public const int mr_cast_meta_subtitle = 2131296443;
            
            // aapt resource value: 0x7f0900ba
            public const int mr_cast_meta_title = 2131296442;
            
            // aapt resource value: 0x7f0900bd
            public const int mr_cast_route_icon = 2131296445;
            
            // aapt resource value: 0x7f0900be
            public const int mr_cast_route_name = 2131296446;
            
            // aapt resource value: 0x7f0900bc
            public const int mr_cast_stop_button = 2131296444;
            
            // aapt resource value: 0x7f0900c0
            public const int mr_cast_volume_layout = 2131296448;
            
            // aapt resource value: 0x7f0900c1
            public const int mr_cast_volume_slider = 2131296449;
            
            // aapt resource value: 0x7f0900c3
            public const int mr_chooser_list = 2131296451;
            
            // aapt resource value: 0x7f0900c6
            public const int mr_chooser_route_desc = 2131296454;
            
            // aapt resource value: 0x7f0900c4
            public const int mr_chooser_route_icon = 2131296452;
            
            // aapt resource value: 0x7f0900c5
            public const int mr_chooser_route_name = 2131296453;
            
            // aapt resource value: 0x7f0900c2
            public const int mr_chooser_title = 2131296450;
            
            // aapt resource value: 0x7f0900cb
            public const int mr_close = 2131296459;
            
            // aapt resource value: 0x7f0900d1
            public const int mr_control_divider = 2131296465;
            
            // aapt resource value: 0x7f0900dc
            public const int mr_control_playback_ctrl = 2131296476;
            
            // aapt resource value: 0x7f0900df
            public const int mr_control_subtitle = 2131296479;
            
            // aapt resource value: 0x7f0900de
            public const int mr_control_title = 2131296478;
            
            // aapt resource value: 0x7f0900dd
            public const int mr_control_title_container = 2131296477;
            
            // aapt resource value: 0x7f0900cc
            public const int mr_custom_control = 2131296460;
            
            // aapt resource value: 0x7f0900cd
            public const int mr_default_control = 2131296461;
            
            // aapt resource value: 0x7f0900c8
            public const int mr_dialog_area = 2131296456;
            
            // aapt resource value: 0x7f0900d7
            public const int mr_dialog_header_name = 2131296471;
            
            // aapt resource value: 0x7f0900c7
            public const int mr_expandable_area = 2131296455;
            
            // aapt resource value: 0x7f0900e0
            public const int mr_group_expand_collapse = 2131296480;
            
            // aapt resource value: 0x7f0900b5
            public const int mr_group_volume_route_name = 2131296437;
            
            // aapt resource value: 0x7f0900b6
            public const int mr_group_volume_slider = 2131296438;
            
            // aapt resource value: 0x7f0900cf
            public const int mr_media_main_control = 2131296463;
            
            // aapt resource value: 0x7f0900ca
            public const int mr_name = 2131296458;
            
            // aapt resource value: 0x7f0900d8
            public const int mr_picker_close_button = 2131296472;
            
            // aapt resource value: 0x7f0900d9
            public const int mr_picker_list = 2131296473;
            
            // aapt resource value: 0x7f0900da
            public const int mr_picker_route_icon = 2131296474;
            
            // aapt resource value: 0x7f0900db
            public const int mr_picker_route_name = 2131296475;
            
            // aapt resource value: 0x7f0900d0
            public const int mr_playback_control = 2131296464;
            
            // aapt resource value: 0x7f0900c9
            public const int mr_title_bar = 2131296457;
            
            // aapt resource value: 0x7f0900d2
            public const int mr_volume_control = 2131296466;
            
            // aapt resource value: 0x7f0900d3
            public const int mr_volume_group_list = 2131296467;
            
            // aapt resource value: 0x7f0900d5
            public const int mr_volume_item_icon = 2131296469;
            
            // aapt resource value: 0x7f0900d6
            public const int mr_volume_slider = 2131296470;
            
            // aapt resource value: 0x7f090014
            public const int mtrl_child_content_container = 2131296276;
            
            // aapt resource value: 0x7f090015
            public const int mtrl_internal_children_alpha_tag = 2131296277;
            
            // aapt resource value: 0x7f09002f
            public const int multiply = 2131296303;
            
            // aapt resource value: 0x7f0900aa
            public const int navigation_header_container = 2131296426;
            
            // aapt resource value: 0x7f090042
            public const int never = 2131296322;
            
            // aapt resource value: 0x7f090029
            public const int none = 2131296297;
            
            // aapt resource value: 0x7f090025
            public const int normal = 2131296293;
            
            // aapt resource value: 0x7f0900f0
            public const int notification_background = 2131296496;
            
            // aapt resource value: 0x7f0900ea
            public const int notification_main_column = 2131296490;
            
            // aapt resource value: 0x7f0900e9
            public const int notification_main_column_container = 2131296489;
            
            // aapt resource value: 0x7f090060
            public const int outline = 2131296352;
            
            // aapt resource value: 0x7f090057
            public const int parallax = 2131296343;
            
            // aapt resource value: 0x7f090074
            public const int parentPanel = 2131296372;
            
            // aapt resource value: 0x7f09000b
            public const int parent_matrix = 2131296267;
            
            // aapt resource value: 0x7f090058
            public const int pin = 2131296344;
            
            // aapt resource value: 0x7f090006
            public const int progress_circular = 2131296262;
            
            // aapt resource value: 0x7f090007
            public const int progress_horizontal = 2131296263;
            
            // aapt resource value: 0x7f090087
            public const int radio = 2131296391;
            
            // aapt resource value: 0x7f090055
            public const int right = 2131296341;
            
            // aapt resource value: 0x7f0900ef
            public const int right_icon = 2131296495;
            
            // aapt resource value: 0x7f0900eb
            public const int right_side = 2131296491;
            
            // aapt resource value: 0x7f09000c
            public const int save_image_matrix = 2131296268;
            
            // aapt resource value: 0x7f09000d
            public const int save_non_transition_alpha = 2131296269;
            
            // aapt resource value: 0x7f09000e
            public const int save_scale_type = 2131296270;
            
            // aapt resource value: 0x7f090030
            public const int screen = 2131296304;
            
            // aapt resource value: 0x7f090049
            public const int scroll = 2131296329;
            
            // aapt resource value: 0x7f09007a
            public const int scrollIndicatorDown = 2131296378;
            
            // aapt resource value: 0x7f090076
            public const int scrollIndicatorUp = 2131296374;
            
            // aapt resource value: 0x7f090077
            public const int scrollView = 2131296375;
            
            // aapt resource value: 0x7f09005d
            public const int scrollable = 2131296349;
            
            // aapt resource value: 0x7f090091
            public const int search_badge = 2131296401;
            
            // aapt resource value: 0x7f090090
            public const int search_bar = 2131296400;
            
            // aapt resource value: 0x7f090092
            public const int search_button = 2131296402;
            
            // aapt resource value: 0x7f090097
            public const int search_close_btn = 2131296407;
            
            // aapt resource value: 0x7f090093
            public const int search_edit_frame = 2131296403;
            
            // aapt resource value: 0x7f090099
            public const int search_go_btn = 2131296409;
            
            // aapt resource value: 0x7f090094
            public const int search_mag_icon = 2131296404;
            
            // aapt resource value: 0x7f090095
            public const int search_plate = 2131296405;
            
            // aapt resource value: 0x7f090096
            public const int search_src_text = 2131296406;
            
            // aapt resource value: 0x7f09009a
            public const int search_voice_btn = 2131296410;
            
            // aapt resource value: 0x7f09009b
            public const int select_dialog_listview = 2131296411;
            
            // aapt resource value: 0x7f09004f
            public const int selected = 2131296335;
            
            // aapt resource value: 0x7f0900f8
            public const int shellcontent_appbar = 2131296504;
            
            // aapt resource value: 0x7f0900f9
            public const int shellcontent_toolbar = 2131296505;
            
            // aapt resource value: 0x7f090083
            public const int shortcut = 2131296387;
            
            // aapt resource value: 0x7f09002a
            public const int showCustom = 2131296298;
            
            // aapt resource value: 0x7f09002b
            public const int showHome = 2131296299;
            
            // aapt resource value: 0x7f09002c
            public const int showTitle = 2131296300;
            
            // aapt resource value: 0x7f0900a4
            public const int smallLabel = 2131296420;
            
            // aapt resource value: 0x7f090016
            public const int snackbar_action = 2131296278;
            
            // aapt resource value: 0x7f090017
            public const int snackbar_text = 2131296279;
            
            // aapt resource value: 0x7f09004a
            public const int snap = 2131296330;
            
            // aapt resource value: 0x7f09004b
            public const int snapMargins = 2131296331;
            
            // aapt resource value: 0x7f090073
            public const int spacer = 2131296371;
            
            // aapt resource value: 0x7f090008
            public const int split_action_bar = 2131296264;
            
            // aapt resource value: 0x7f090031
            public const int src_atop = 2131296305;
            
            // aapt resource value: 0x7f090032
            public const int src_in = 2131296306;
            
            // aapt resource value: 0x7f090033
            public const int src_over = 2131296307;
            
            // aapt resource value: 0x7f090056
            public const int start = 2131296342;
            
            // aapt resource value: 0x7f0900e6
            public const int status_bar_latest_event_content = 2131296486;
            
            // aapt resource value: 0x7f09005b
            public const int stretch = 2131296347;
            
            // aapt resource value: 0x7f090084
            public const int submenuarrow = 2131296388;
            
            // aapt resource value: 0x7f090098
            public const int submit_area = 2131296408;
            
            // aapt resource value: 0x7f090026
            public const int tabMode = 2131296294;
            
            // aapt resource value: 0x7f09001e
            public const int tag_transition_group = 2131296286;
            
            // aapt resource value: 0x7f09001f
            public const int tag_unhandled_key_event_manager = 2131296287;
            
            // aapt resource value: 0x7f090020
            public const int tag_unhandled_key_listeners = 2131296288;
            
            // aapt resource value: 0x7f090021
            public const int text = 2131296289;
            
            // aapt resource value: 0x7f090022
            public const int text2 = 2131296290;
            
            // aapt resource value: 0x7f090079
            public const int textSpacerNoButtons = 2131296377;
            
            // aapt resource value: 0x7f090078
            public const int textSpacerNoTitle = 2131296376;
            
            // aapt resource value: 0x7f09005a
            public const int textStart = 2131296346;
            
            // aapt resource value: 0x7f0900af
            public const int text_input_password_toggle = 2131296431;
            
            // aapt resource value: 0x7f090018
            public const int textinput_counter = 2131296280;
            
            // aapt resource value: 0x7f090019
            public const int textinput_error = 2131296281;
            
            // aapt resource value: 0x7f09001a
            public const int textinput_helper_text = 2131296282;
            
            // aapt resource value: 0x7f0900ec
            public const int time = 2131296492;
            
            // aapt resource value: 0x7f090023
            public const int title = 2131296291;
            
            // aapt resource value: 0x7f090080
            public const int titleDividerNoCustom = 2131296384;
            
            // aapt resource value: 0x7f09007e
            public const int title_template = 2131296382;
            
            // aapt resource value: 0x7f090045
            public const int top = 2131296325;
            
            // aapt resource value: 0x7f09007d
            public const int topPanel = 2131296381;
            
            // aapt resource value: 0x7f0900a8
            public const int touch_outside = 2131296424;
            
            // aapt resource value: 0x7f09000f
            public const int transition_current_scene = 2131296271;
            
            // aapt resource value: 0x7f090010
            public const int transition_layout_save = 2131296272;
            
            // aapt resource value: 0x7f090011
            public const int transition_position = 2131296273;
            
            // aapt resource value: 0x7f090012
            public const int transition_scene_layoutid_cache = 2131296274;
            
            // aapt resource value: 0x7f090013
            public const int transition_transform = 2131296275;
            
            // aapt resource value: 0x7f090034
            public const int uniform = 2131296308;
            
            // aapt resource value: 0x7f090050
            public const int unlabeled = 2131296336;
            
            // aapt resource value: 0x7f090009
            public const int up = 2131296265;
            
            // aapt resource value: 0x7f09002d
            public const int useLogo = 2131296301;
            
            // aapt resource value: 0x7f09001b
            public const int view_offset_helper = 2131296283;
            
            // aapt resource value: 0x7f0900fa
            public const int visible = 2131296506;
            
            // aapt resource value: 0x7f0900d4
            public const int volume_item_container = 2131296468;
            
            // aapt resource value: 0x7f090043
            public const int withText = 2131296323;
            
            // aapt resource value: 0x7f090035
            public const int wrap_content = 2131296309;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }

        public partial class Integer {
            
            // aapt resource value: 0x7f0b0004
            public const int abc_config_activityDefaultDur = 2131427332;
            
            // aapt resource value: 0x7f0b0005
            public const int abc_config_activityShortDur = 2131427333;
            
            // aapt resource value: 0x7f0b0009
            public const int app_bar_elevation_anim_duration = 2131427337;
            
            // aapt resource value: 0x7f0b000a
            public const int bottom_sheet_slide_duration = 2131427338;
            
            // aapt resource value: 0x7f0b0006
            public const int cancel_button_image_alpha = 2131427334;
            
            // aapt resource value: 0x7f0b0007
            public const int config_tooltipAnimTime = 2131427335;
            
            // aapt resource value: 0x7f0b0008
            public const int design_snackbar_text_max_lines = 2131427336;
            
            // aapt resource value: 0x7f0b000b
            public const int design_tab_indicator_anim_duration_ms = 2131427339;
            
            // aapt resource value: 0x7f0b000c
            public const int hide_password_duration = 2131427340;
            
            // aapt resource value: 0x7f0b0000
            public const int mr_controller_volume_group_list_animation_duration_ms = 2131427328;
            
            // aapt resource value: 0x7f0b0001
            public const int mr_controller_volume_group_list_fade_in_duration_ms = 2131427329;
            
            // aapt resource value: 0x7f0b0002
            public const int mr_controller_volume_group_list_fade_out_duration_ms = 2131427330;
            
            // aapt resource value: 0x7f0b0003
            public const int mr_update_routes_delay_ms = 2131427331;
            
            // aapt resource value: 0x7f0b000d
            public const int mtrl_btn_anim_delay_ms = 2131427341;
            
            // aapt resource value: 0x7f0b000e
            public const int mtrl_btn_anim_duration_ms = 2131427342;
            
            // aapt resource value: 0x7f0b000f
            public const int mtrl_chip_anim_duration = 2131427343;
            
            // aapt resource value: 0x7f0b0010
            public const int mtrl_tab_indicator_anim_duration_ms = 2131427344;
            
            // aapt resource value: 0x7f0b0011
            public const int show_password_duration = 2131427345;
            
            // aapt resource value: 0x7f0b0012
            public const int status_bar_notification_info_maxnum = 2131427346;
        }
    }
}
#pragma warning restore 1591
