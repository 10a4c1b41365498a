/*
 * Turns ReferralController's static events into the new-friend popup: the reward list sets a
 * description and sprite and places the notice, and the friend count fills its label before the
 * view is added.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReferralFriendController : MonoBehaviour {
	public UILabel desc;

	public GameObject notif;
	public GameObject reward;

	public Transform noRewardNotifPos;
	public Transform hasRewardNotifPos;

	public UISprite uis_reward;
	public UILabel uis_num;

	void Awake () {
		ReferralController.OnReferralReward += onReferralReward;
		ReferralController.OnNewFriends += onNewFriends;
	}

	private void onReferralReward (List<ReferralReward> rrs) {
		string t_str = string.Empty;
		// Only the last reward is described, with a localized suffix when there are more; an empty
		// list moves the notice to the no-reward spot and hides the reward. Rewards outside these
		// five cases leave the text empty and the sprite unchanged.
		if( rrs.Count > 0 ) {
			switch( rrs[rrs.Count-1] ) {
			case ReferralReward.Gem_1:
				t_str = "1 "+Localization.instance.Get("Gem");
				uis_reward.spriteName = "popup_mission_clear_gem";
				break;
			case ReferralReward.Gem_5:
				t_str = "5 "+Localization.instance.Get("Gems");
				uis_reward.spriteName = "popup_mission_clear_gem";
				break;
			case ReferralReward.cha_7:
				t_str = Localization.instance.Get("Lucky");
				uis_reward.spriteName = "referral_char_1";
				break;
			case ReferralReward.cha_6:
				t_str = Localization.instance.Get("Cloudy");
				uis_reward.spriteName = "referral_char_2";
				break;
			case ReferralReward.cha_cos_3:
				t_str = Localization.instance.Get("Bee");
				uis_reward.spriteName = "referral_char_3";
				break;
			}

			if( rrs.Count > 1 ) {
				t_str = t_str + " "+ Localization.instance.Get("& Others");
			}

			desc.text = t_str;

			notif.transform.position = hasRewardNotifPos.position;
			reward.SetActive(true);
		}else {
			notif.transform.position = noRewardNotifPos.position;
			reward.SetActive(false);
		}

	}

	private void onNewFriends (int num) {
		Debug.LogWarning("on add fd");
		uis_num.text = num+"";
		MenuController.GetInstance().AddView(UIViewType.Referral_friend);
	}
}
