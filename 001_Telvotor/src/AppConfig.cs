/*
 * Holds app settings loaded as XML, mostly plain fields, with a few getters that turn
 * comma-separated strings into arrays. ad_freereward_data parses once and caches its array, while
 * clam_rewards and aob_zones rebuild theirs on every read.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class AppConfig {
    public float min_version;
    public float feed_grow_size;

    public string annoucements_url;

    public int annoucements_period;

    public int unhappy_sick_start;

    public int annoucements_auto;
    public string clam_reward;
    /// <summary>
    /// Parses clam_reward on every read, e.g. "5,10,20" gives {5, 10, 20}; an empty entry such as
    /// in "5,,20" makes int.Parse throw, and a null clam_reward throws as well.
    /// </summary>
    public int[] clam_rewards {
        get { 
            string[] _rew = clam_reward.Split(char.Parse(","));
            int[] r = new int[_rew.Length];
            
            for (int i = 0; i < _rew.Length; i++){
                r[i] = int.Parse(_rew[i]);
            } 
            return r;
        }
    }

    public string start_url;

    public int clam_interval;
    public float newfish_xp_hearts_ratio = 0.5f;
    public float xp_hearts_ratio = 0.5f;
    public int ad_freereward_time;

    public string ad_freereward_settings;
    int[] ad_freereward_data_array;
    public int[] ad_freereward_data {
        get { 
            // The first read parses ad_freereward_settings and keeps the array, so later changes
            // to that string are not seen.
            if (ad_freereward_data_array != null ) {
                return ad_freereward_data_array;
            } else {
                string[] _rew = ad_freereward_settings.Split(char.Parse(","));
                ad_freereward_data_array = new int[_rew.Length];

                for (int i = 0; i < _rew.Length; i++) {
                    ad_freereward_data_array[i] = int.Parse(_rew[i]);
                }   
                return ad_freereward_data_array;
            }
        }
    }

    public int ad_freereward_time_count;

    public string ad_waterfall;

    public string asset_dir;

    public string aob_bonus_zone_id;
    public string aob_pearl_howto_zone_id;
    public string aob_reeftop_zone_id;
    public string aob_store_zone_id;
    public string aob_tutorial_zone_id;
    public string aob_other_zones;
    /// <summary>
    /// XmlIgnore keeps this computed list out of the XML.
    /// </summary>
    [XmlIgnore]
    public string[] aob_zones {
        // The result is the entries of aob_other_zones followed by six zone ids, so "a,b" gives
        // eight entries; the six ids come from the global Master.data.gameData.appConfig, not from
        // this instance.
        get { string[] otherZones = aob_other_zones.Split(char.Parse(","));
            string[] ret = new string[otherZones.Length + 6];
            int i = 0; for(i = 0; i < otherZones.Length; i++) ret[i] = otherZones[i];
            ret[i++] = Master.data.gameData.appConfig.aob_bonus_zone_id;
            ret[i++] = Master.data.gameData.appConfig.aob_store_zone_id;
            ret[i++] = Master.data.gameData.appConfig.aob_reeftop_zone_id;
            ret[i++] = Master.data.gameData.appConfig.aob_bonus_zone_id;
            ret[i++] = Master.data.gameData.appConfig.aob_tutorial_zone_id;
            ret[i++] = Master.data.gameData.appConfig.aob_pearl_howto_zone_id;
            return ret;
        }
    }

    public string appstore_url;
    public int review_ask_level;
    public string review_url;

    public string reef_help_url;

    public int reward_time_break;
    public string domain_cdn;

    public string domain_app;

    public int health_decay_minute;
    public string domain_api;
    public string actual_domain_api { get {
            // Concatenating with an empty string turns a null domain_api into an empty string
            // instead of null.
            return (domain_api + "");
        } }

    public string domain_web = "";

    public float health_restore_price;

    public int push_notification_allow_level;

    public int light = 1;

    public int maintenance;

    public string maintenance_msg;
    public float pearl_value_time_hr;

    public int stock_time;

    public string start_animals;

    public string update_msg;

    public string notify_update_msg;

    public int notify_version;

    public int start_vc_hearts;
    public int start_vc_pearls;

    public float bloom_intensity;
    public float bloom_radius;
    public string invite_message;
    public int invite_reward_pearls;
    public int parts_per_level;
    public int pearl_trade_hearts;
    public int sync_notifications_time;
    public string wiki_url;
    public string wiki_activity_url;
    public string wiki_forum_url;
    public string wiki_friends_url;
    public string wiki_messages_url;
    public string wiki_news_url;
    public string wiki_support_url;
}
