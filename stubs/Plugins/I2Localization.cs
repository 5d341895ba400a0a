// Stand-in for I2 Localization's generated ScriptLocalization (I2.Loc): each term returns its own term name.
using System.Runtime.CompilerServices;
namespace I2.Loc {
	public static class ScriptLocalization {
		/// <summary>
		/// The calling property's name comes in through CallerMemberName, so each term yields its
		/// own key, such as "settings_bg"; the generated I2 class returns the term's translation
		/// for the current language instead.
		/// </summary>
		static string Term([CallerMemberName] string term = null) { return term; }
		public static string back_to_menu_label => Term();
		public static string back_to_reef_label => Term();
		public static string family_select_open_button => Term();
		public static string sell_fish_market_sell => Term();
		public static string sell_fish_speed_cost => Term();
		public static string sell_fish_speed_earn => Term();
		public static string sell_fish_speed_sell => Term();
		public static string settings_alert_sound => Term();
		public static string settings_bg => Term();
		public static string settings_bug => Term();
		public static string settings_contact => Term();
		public static string settings_credits => Term();
		public static string settings_fx => Term();
		public static string settings_game => Term();
		public static string settings_music_label => Term();
		public static string settings_news => Term();
		public static string settings_notification_label => Term();
		public static string settings_push_alert => Term();
		public static string settings_review => Term();
		public static string settings_social => Term();
		public static string settings_touch_sensitivity_label => Term();
		public static string shop_filter_off => Term();
		public static string shop_filter_on => Term();
	}
}
