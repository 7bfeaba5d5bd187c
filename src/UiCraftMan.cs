/*
 * Runs the armor shop panel. It keeps a saved list of randomly generated armor for sale, lets the
 * player page through it, and compares each entry with the armor the selected character wears now.
 * SetCraftManUi regenerates and saves the list when it is empty or flagged for refresh, then shows
 * entry zero. Buttons act only in the Wait state, and OpenCraftman enters Tutorial first until the
 * armor tutorial is marked done. A purchase puts the armor and its body look on the selected
 * character, pays, removes the entry, saves and closes the panel.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiCraftman: StateObjectBase<UiCraftman, UiCraftman.State> {

	public enum State {
		None,
		Wait,
		Tutorial
	}

	[SerializeField]
	Transform m_MainPanel;

	[SerializeField]
	Image m_CancelFilter;

	/// <summary>
	/// Index into the saved sale list of the entry on screen; the paging buttons wrap it at both
	/// ends.
	/// </summary>
	int m_CurrentListNo;

	[SerializeField]
	Image m_ArmorImage;

	[SerializeField]
	Image m_SkillImage;

	[SerializeField]
	Text m_PreDurabilityText;

	[SerializeField]
	Text m_NextDurabilityText;

	[SerializeField]
	Text m_PreProtectionRatioText;

	[SerializeField]
	Text m_NextProtectionRatioText;

	[SerializeField]
	Text m_skillLevelText;

	[SerializeField]
	Text m_SkillDetailText;

	[SerializeField]
	Text m_ValueText;

	[SerializeField]
	GameObject m_SkillIconObj;

	public enum UpDown {
		None,
		Up,
		Down
	}

	/// <summary>
	/// Two arrows: index 0 for durability and index 1 for protection, matching the upDown array
	/// built in UpdateArmorInfoUi.
	/// </summary>
	[SerializeField]
	Image[] m_UpOrDownImage;
	/// <summary>
	/// Index 0 is the colour for an improvement and index 1 the colour for a loss.
	/// </summary>
	[SerializeField]
	Color[] m_UpOrDownColor;

	public GameObject m_TutoMainObj;
	public CanvasGroup m_TutoMainCanvas;

	void Awake() {

		// Only the first instance becomes I; any later one removes this component and skips the
		// state setup.
		if (I != null) {
			Destroy(this);
			return;
		} else {
			I = this;
		}

		// The states are added in the same order as the State enum.
		stateList.Add(new StateCraftManNone(this));
		stateList.Add(new StateCraftManWait(this));
		stateList.Add(new StateCraftManTuto(this));

		stateMachine = new StateMachine<UiCraftman>();
		ChangeState(State.None);
	}

	public static UiCraftman I { get; private set; }

	public void SetCraftManUi() {
		// リストが空になったら更新する
		if (LocalDataMgr.I.m_BaseCampData.m_SellArmorList.Count <= 0) {
			LocalDataMgr.I.m_GameData.m_WillUpdateCraftman = true;
		}

		// Regenerating saves both files, so the new list and the cleared refresh flag persist
		// together.
		if (LocalDataMgr.I.m_GameData.m_WillUpdateCraftman) {
			List<int> skillList = MasterData.I.GetSkillListFromSkillMasterLevel();
			LocalDataMgr.I.m_BaseCampData.m_SellArmorList =  GenerateRandomArmor();
			LocalDataMgr.I.m_GameData.m_WillUpdateCraftman = false;

			LocalDataMgr.I.Save(LOCAL_DATA.BASECAMP_DATA);
			LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);        
		}
		// Each opening starts at the first entry.
		m_CurrentListNo = 0;
		UpdateArmorInfoUi();
	}

	List<ArmorData> GenerateRandomArmor() {

		List<ArmorData> list = new List<ArmorData>();
		for (int i = 0; i < CommonDefine.ARMOR_LIST_NUM_CRAFTMAN; i++) {
			ArmorData data = new ArmorData();
			// The +1 is there because the integer Random.Range excludes its upper bound, so
			// durability can reach ARMOR_INIT_DURABILITY_MAX; durability and its maximum start
			// equal.
			int dur = Random.Range(CommonDefine.ARMOR_INIT_DURABILITY_MIN, CommonDefine.ARMOR_INIT_DURABILITY_MAX + 1);
			// 耐久取得
			data.m_DurabilityMax = dur;
			data.m_Durability = dur;
			// 防御力取得
			data.m_ProtectionRatio = Random.Range(CommonDefine.ARMOR_INIT_PROTECTION_MIN, CommonDefine.ARMOR_INIT_PROTECTION_MAX);
			// スキル取得
			float rand = Random.Range(0f, 100f);
			// rand lies in 0 to 100, so SKILLED_ARMOR_RATIO works as a percentage chance; for
			// example, 30 gives about three armors in ten a skill.
			if (rand < CommonDefine.SKILLED_ARMOR_RATIO) {
				var skillList = GameArchive.I.GetAllPassiveSkillId();
				
				if(skillList.Contains(38)) {
					skillList.Remove(38);
				}

				int skillId = skillList[Random.Range(0, skillList.Count)];   // 決められたパッシブスキルを抽選
				Entity_SkillParam.Param skillParam = MasterData.I.GetSkillParamFromId(skillId);

				// The level is drawn from 1 up to and including Max_Lv.
				int level = Random.Range(1, skillParam.Max_Lv + 1);

				data.m_ArmorSkill.Add(new SkillStruct(skillId, level));

			}

			// バリエーション
			data.m_BodyImageNo = Random.Range(0, DeepleDefine.DEEPLE_PARTS_NUM[(int)DEEPLE_LOOKS_ELEMENT.Body]);
			// 値段取得
			data.m_Value = CommonDefine.GetArmorValue(data);
			list.Add(data);
		}
		return list;
	}

	// 防具の情報をUIに反映させる
	void UpdateArmorInfoUi() {
		// Clamping keeps the index inside a list that may have shrunk; for example, index 4 in a
		// 3-entry list shows entry 2.
		int no = Mathf.Clamp(m_CurrentListNo, 0, LocalDataMgr.I.m_BaseCampData.m_SellArmorList.Count - 1);
		var data = LocalDataMgr.I.m_BaseCampData.m_SellArmorList[no];
		// old is the armor the selected character wears now, the baseline for both the numbers and
		// the arrows.
		var old = GameArchive.I.GetSelectedDeepleParam().m_ArmorData;

		// 現在の防具にスキルが付いていたら、設定しているスキルを反映させる
		if (data.m_ArmorSkill.Count > 0) {
			var skillParam = MasterData.I.GetSkillParamFromId(data.m_ArmorSkill[0].id);
			m_SkillImage.sprite = SkillDefine.GetSkillSprite(data.m_ArmorSkill[0].id);
			m_skillLevelText.text = "Lv." + data.m_ArmorSkill[0].level;
			if (GameArchive.I.RegionCode == REGION.JAPANESE) {
				m_SkillDetailText.text = skillParam.DetailJp;
			} else {
				m_SkillDetailText.text = skillParam.DetailEn;
			}
			m_SkillImage.gameObject.SetActive(true);
			m_SkillIconObj.SetActive(true);
		} else {
			m_SkillIconObj.SetActive(false);
			m_SkillDetailText.text = "No Skill";
		}

		// 防具の画像を反映
		m_ArmorImage.sprite = LoadResource.LoadAt<Sprite>(ResourcePath.GetDeepleLooksSpritePath(DEEPLE_LOOKS_ELEMENT.Body, data.m_BodyImageNo));

		// テキストを更新
		m_PreDurabilityText.text = old.m_DurabilityMax.ToString();	// 着ている防具
		m_NextDurabilityText.text = data.m_DurabilityMax.ToString();	// リスト番地の防具
		m_PreProtectionRatioText.text = old.m_ProtectionRatio.ToString() + "%";
		m_NextProtectionRatioText.text = data.m_ProtectionRatio.ToString() + "%";

		// Both slots start as None, so a stat that is equal on both armors hides its arrow.
		UpDown[] upDown = new UpDown[2];

		if (old.m_DurabilityMax > data.m_DurabilityMax) {
			upDown[0] = UpDown.Down;
		} else if (old.m_DurabilityMax < data.m_DurabilityMax) {
			upDown[0] = UpDown.Up;
		}

		if (old.m_ProtectionRatio > data.m_ProtectionRatio) {
			upDown[1] = UpDown.Down;
		} else if (old.m_ProtectionRatio < data.m_ProtectionRatio) {
			upDown[1] = UpDown.Up;
		}

		// m_UpOrDownImage must hold no more than two images, since upDown has only two slots.
		for (int i = 0; i < m_UpOrDownImage.Length; i++) {

			switch (upDown[i]) {

				case UpDown.None:
				default:
					m_UpOrDownImage[i].gameObject.SetActive(false);
					break;
				case UpDown.Up:
					m_UpOrDownImage[i].color = m_UpOrDownColor[0];
					m_UpOrDownImage[i].transform.localRotation = Quaternion.Euler(0, 0, 90);
					m_UpOrDownImage[i].gameObject.SetActive(true);
					break;

				case UpDown.Down:
					m_UpOrDownImage[i].color = m_UpOrDownColor[1];
					m_UpOrDownImage[i].transform.localRotation = Quaternion.Euler(0, 0, 270);
					m_UpOrDownImage[i].gameObject.SetActive(true);
					break;
			}
		}

		m_ValueText.text = "x" + data.m_Value;
	}
		
	// 購入ボタン
	public void PushedBuyButton() {
		if (!IsCurrentState(State.Wait)) { return; }

		ArmorData data = LocalDataMgr.I.m_BaseCampData.m_SellArmorList[m_CurrentListNo];

		// If Dep is below the price, only the refusal sound plays and nothing changes.
		if (LocalDataMgr.I.m_GameData.Dep < data.m_Value) {
			SoundMgr.I.PlaySe(SeType.Button_NoAct); return;
		}

		SoundMgr.I.PlaySe(SeType.Button_Buy);
		// 計算
		GameArchive.I.GetSelectedDeepleParam().m_ArmorData = data;
		GameArchive.I.GetSelectedDeepleParam().m_LooksArray[(int)DEEPLE_LOOKS_ELEMENT.Body] = data.m_BodyImageNo;
		// 支払い処理
		GameArchive.I.AddDep(-data.m_Value);
		// The entry leaves the sale list; once the list is empty, the next SetCraftManUi
		// regenerates it.
		LocalDataMgr.I.m_BaseCampData.m_SellArmorList.RemoveAt(m_CurrentListNo);
		LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, true, false);
		LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);
		LocalDataMgr.I.Save(LOCAL_DATA.BASECAMP_DATA);
		// UIのボタンも更新 (見た目、ボタンのアイコン
		BaseMainFlow.I.BaseUi.BaseDeeples[(int)(GameArchive.I.m_SelectedDeepleNo -  1)].changeLooks(GameArchive.I.GetSelectedDeepleParam());
		BaseMainFlow.I.BaseUi.m_DeepleButton[(int)(GameArchive.I.m_SelectedDeepleNo - 1)].SetDeepleButton(GameArchive.I.GetSelectedDeepleParam());

		BaseMainFlow.I.BaseUi.m_UiBaseStats.SetDepText();
		DeepleTalentDialog.PlayTalentRandmoDialog();
		// The state is still Wait at this point, so CloseCraftman passes its guard.
		CloseCraftman();
	}
		
	public void PushedNextButton() {
		if (!IsCurrentState(State.Wait)) { return; }
		SoundMgr.I.PlaySe(SeType.TurnCard);
		// Wraps forward; for example, with 3 entries, index 2 goes to 0.
		m_CurrentListNo++;
		if (m_CurrentListNo >= LocalDataMgr.I.m_BaseCampData.m_SellArmorList.Count) {
			m_CurrentListNo = 0;
		}
		UpdateArmorInfoUi();
	}

	public void PushedPreButton() {
		if (!IsCurrentState(State.Wait)) { return; }
		SoundMgr.I.PlaySe(SeType.TurnCard);
		m_CurrentListNo--;
		// Wraps backward from 0 to the last index.
		if (m_CurrentListNo <= -1) {
			m_CurrentListNo = LocalDataMgr.I.m_BaseCampData.m_SellArmorList.Count - 1;
		}
		UpdateArmorInfoUi();
	}

	// -- 開閉処理 -- //

	public void OpenCraftman() {
		m_CancelFilter.enabled = true;
		UITweener.OpenUiUnscaledTime(m_MainPanel, 0f);
		// First-time visitors see the tutorial, and PushedOkTutorial later moves them to Wait.
		if (LocalDataMgr.I.m_TutorialData.m_Armor == false) {
			ChangeState(State.Tutorial);
		} else {
			ChangeState(State.Wait);
		}
	}

	public void CloseCraftman() {
		// Closing is refused during Tutorial or None, and a successful close hands control back to
		// BaseMainFlow's Wait state.
		if (!IsCurrentState(State.Wait)) { return; }
		SoundMgr.I.PlaySe(SeType.ClosePanel);
		m_CancelFilter.enabled = false;
		UITweener.CloseUiUnscaledTime(m_MainPanel, 0f);
		ChangeState(State.None);
		BaseMainFlow.I.ChangeState(BaseMainFlow.State.Wait);
	}

	// -- チュートリアル終了 -- //

	public void PushedOkTutorial() {
		// Leaving Tutorial runs its Exit, which fades the overlay out and records the tutorial as
		// seen.
		if(!IsCurrentState(State.Tutorial)) { return; }
		ChangeState(State.Wait);
	}
}
