/*
 * Shows one boost's name, remaining time, price and time dots, and runs its buy button. Start
 * looks up the player's DataBoost by the serialized ID and fills the texts and toggles. A click
 * takes one of four paths: the permanent-upgrade panel, a free use, a coin purchase that adds one
 * unit of time with a glow and dot pulse, or a coin shortfall. A shortfall opens the
 * crystal-exchange panel or a not-enough-coins warning. After an exchange, PanelBuyMissingCoins
 * calls BuyFromExchange, which runs the same click again with the new coins.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class BoostView : MonoBehaviour 
{
	/// <summary>
	/// Chooses between in-game and menu behaviour: whether PanelCoins is refreshed after spending,
	/// and which not-enough-coins warning appears.
	/// </summary>
	public bool isInGame;
	public Image Image_Glow;

	[SerializeField]
	private Boosts boostID;
	[SerializeField]
	private GameObject GO_Permanent;
	[SerializeField]
	private GameObject GO_Consumable;
	[SerializeField]
	private GameObject GO_Free;
	[SerializeField]
	private GameObject GO_Paid;
	[SerializeField]
	private Text Text_Name;
	[SerializeField]
	private Text Text_Time;
	[SerializeField]
	private Text Text_Price;
	[SerializeField]
	private Image[] Images_Timedots;

	/// <summary>
	/// Set in Start and null before then, which is why OnEnable checks it.
	/// </summary>
	private DataBoost _boost;

	private void Awake() {
		
	}

	private void Start() {
		// The handler compares references, so only the event for this view's own boost refreshes
		// it.
		CanvasPanels.OnPermanentBoostPurchased += OnPermanentBoostPurchased;

		_boost = ManagerGame.Instance.Player.GetBoostByID(boostID);

		Text_Name.text = _boost.Name.ToUpper();
		Text_Time.text = DataBoost.FormatedTime(_boost.CurrentTime);
		Text_Price.text = _boost.PriceInCoins.ToString();

		UpdatePermanentConsumableControls();

		UpdateFreePaidControls();

		UpdateTimerAndDots();

		// The glow starts hidden; Glow fades it in and out again.
		Image_Glow.gameObject.GetComponent<CanvasGroup>().alpha = 0;
	}

	private void OnDestroy() {
		CanvasPanels.OnPermanentBoostPurchased -= OnPermanentBoostPurchased;
	}

	private void OnEnable() {
		//update timer if boost is activated and if it is not permanent boost
		if(_boost != null && _boost.State == BoostState.ACTIVE && !_boost.IsPermanent) {
			UpdateTimerAndDots();
		}
	}

	private void OnPermanentBoostPurchased(DataBoost boost) {
		if(_boost == boost) {
			UpdatePermanentConsumableControls();
		}
	}

	/// <summary>
	/// Type 1 is gold and type 2 is purple; any other value keeps the current colour. The running
	/// tween is stopped first so a new call restarts from alpha 0. The fade in takes 0.2s and the
	/// fade out 0.25s. Image_Glow needs a CanvasGroup.
	/// </summary>
	public void Glow(int type) {
		if (type == 1) { //time glow  
			Image_Glow.color = new Color(255f/255f, 229f/255f, 134f/255f);
		} else if (type == 2) { //accele glow
			Image_Glow.color = new Color(146f/255f, 105f/255f, 162f/255f);
		}

		iTween.Stop(Image_Glow.gameObject);

		CanvasGroup cg = Image_Glow.gameObject.GetComponent<CanvasGroup>();
		cg.alpha = 0;

		iTween.ValueTo(Image_Glow.gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time", 0.2f,
			"easetype", iTween.EaseType.easeOutBack,
			"onupdate", (System.Action<float>) ((float newValue) => {		
				cg.alpha = newValue;
			}),
			"onComplete", (System.Action) (() => {				
				iTween.ValueTo(Image_Glow.gameObject, iTween.Hash(
					"from", 1f,
					"to", 0f,
					"time", 0.25f,
					"easetype", iTween.EaseType.easeOutBack,
					"onupdate", (System.Action<float>) ((float newValue) => {							
						cg.alpha = newValue;
					}),
					"onComplete", (System.Action) (() => {						
					})
				));
			})
		));
	}

	/// <summary>
	/// The pulsed index equals the number of lit dots, which is the next dot to light. With 2 lit,
	/// index 2 (the third dot) pulses, scaling to 1.3 in 0.1s and back to 1 in 0.2s.
	/// </summary>
	public void AddMinuteAnim() {
		Glow(1);

		int litDots = DataBoost.TotalDots(_boost.CurrentTime);		
		Transform imageTr = Images_Timedots[litDots].transform;

		iTween.Stop(imageTr.gameObject);

		iTween.ValueTo(imageTr.gameObject, iTween.Hash(
				"from", 0f,
				"to", 1f,
				"time", 0.1f,
				"easetype", iTween.EaseType.easeOutBack,
				"onupdate", (System.Action<float>) ((float newValue) => {		
					imageTr.transform.localScale = Vector3.one + Vector3.one * newValue * 0.3f;
				}),
				"onComplete", (System.Action) (() => {				
					iTween.ValueTo(imageTr.gameObject, iTween.Hash(
						"from", 0f,
						"to", 1f,
						"time", 0.2f,
						"easetype", iTween.EaseType.easeOutBack,
						"onupdate", (System.Action<float>) ((float newValue) => {		
							imageTr.transform.localScale = Vector3.one + Vector3.one * (1f - newValue) * 0.3f;
						}),
						"onComplete", (System.Action) (() => {		
								
						})
					));
				})
			));
	}

	private void UpdateTimerAndDots() {
		Text_Time.text = DataBoost.FormatedTime(_boost.CurrentTime);
	
		int litDots = DataBoost.TotalDots(_boost.CurrentTime);
		// Dot i is lit when i + 1 <= litDots. With litDots 3 and five dots, indexes 0–2 are gold
		// and 3–4 are dark.
		for (int i = 0; i < Images_Timedots.Length; i++) {
			if (i + 1 <= litDots) {
				Color lit = new Color(254f / 255f, 199f / 255f, 0 / 255f);
				lit.a = 1f;
				Images_Timedots[i].color = lit;
			} else {
				Images_Timedots[i].color = new Color(4f / 255f, 23f / 255f, 31f / 255f);
			}
		}
	}

	private void UpdatePermanentConsumableControls() {
		GO_Permanent.SetActive(_boost.IsPermanent);
		GO_Consumable.SetActive(!_boost.IsPermanent);
	}

	private void UpdateFreePaidControls() {
		GO_Free.SetActive(_boost.HasFreeBoost);
		GO_Paid.SetActive(!_boost.HasFreeBoost);
	}

	/// <summary>
	/// Reruns the purchase 0.32s later, when the coins added by the exchange are in the balance the
	/// check reads.
	/// </summary>
	public void BuyFromExchange() {
		ManagerTime.Instance.Delay(0.32f, () => {
			Trigger_ButtonClick_BuyBoost();
		});
	}

	public void Trigger_ButtonClick_BuyBoost() {
		// A pending permanent upgrade takes priority over both free and paid time.
		if (_boost.IsReadyToBuyPermanentBoost) {
			CanvasPanels.Instance.Panel_PermanentBoost.Show(_boost);
		} else {
			if (_boost.HasFreeBoost) {
				AddMinuteAnim();
				_boost.UseFreeBoost();
				UpdateTimerAndDots();
				ManagerSounds.PlayEffect("fx_timer");
				// The free use may have used up HasFreeBoost, so the free/paid buttons are
				// refreshed.
				UpdateFreePaidControls();
			} else {
				BuyState buyState = ManagerGame.Instance.TryToBuyByCoins(_boost.PriceInCoins);
				if(buyState == BuyState.CAN_BUY) {
					// Coins are subtracted here, only after the check reports CAN_BUY.
					ManagerGame.Instance.Player.SubCoins(_boost.PriceInCoins);

					if(isInGame) {
						PanelCoins.Instance.UpdateContent(false);
					}

					try {
						GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "Coins", _boost.PriceInCoins, "boost", _boost.BoostID.ToString());
					}
					finally {

					}

					// The animation runs before AddTimeToBoost, so the pulsed dot is chosen from
					// the old time.
					AddMinuteAnim();
					ManagerGame.Instance.Player.AddTimeToBoost(_boost.BoostID, 1f);
					UpdateTimerAndDots();
					ManagerSounds.PlayEffect("fx_timer");
				} else if(buyState == BuyState.CAN_EXCHANGE) {
					Debug.LogFormat("Can exchange crystals for coins");

					// Index 0 holds crystals and index 1 holds coins, matching Open's parameter
					// order.
					int[] crystalsCoins = ManagerGame.Instance.WantExchange(_boost.PriceInCoins);

					CanvasPanels.Instance.Panel_BuyMissingCoins.Open(this, crystalsCoins[0], crystalsCoins[1]);
				} else if(buyState == BuyState.NO_MONEY) {
					// In the menus, Shop's static event shows PanelTab's fading alert; in game a
					// dedicated panel is shown instead.
					if(!isInGame) {
						Debug.LogFormat("Not enough coins to buy <b>{0}</b> product", _boost.Name);

						if(Shop.OnProductPurchaseNotEnoughCoins != null) {
							Shop.OnProductPurchaseNotEnoughCoins();
						}
					} else {						
						CanvasPanels.Instance.Panel_NotEnoughCoinsForBoost.gameObject.SetActive(true);
					}
				}
			}
		}		
	}		
}
