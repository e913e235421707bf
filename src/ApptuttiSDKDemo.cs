/*
 * Demonstrates the purchase, ads and exit flow of the Apptutti SDK on an object that persists
 * across scenes. Awake starts SDK initialization, and only its success callback stores the user
 * info and runs AfterInitialized. That method reads the ads flag, consumes any purchases left
 * unconsumed and then sets up ads. The buy buttons pay, then consume the returned order, and grant
 * goods only once consumption succeeds. The gold count lives in goldNum: Start loads it from
 * PlayerPrefs key "Golds", and IncreaseGolds shows and saves it.
 */
using com.apptutti.sdk;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ApptuttiSDKDemo : MonoBehaviour
{
    private bool initialized = false;
    private bool adsEnabled;
    private UserInfo userInfo;

    private string productId;
    public InputField productIdField;
    public Button bannerAdButton;
    public Button interstitialAdButton;
    public Button videoAdButton;
    public Button moreGameButton;

    public int goldNum;
    public Text goldText;

    void Awake()
    {
        // Keeps this object, and so the SDK listeners that capture it, alive across scene loads.
        DontDestroyOnLoad(gameObject);
        ApptuttiSDK.GetInstance().Init(new IInitListener(userInfo =>
        {
            // userInfo stays null until this callback runs, and BuyOneGold, Buy and
            // AfterInitialized all read userInfo.userId, so they need it to have run first.
            this.userInfo = userInfo;
            initialized = true;
            AfterInitialized();
        }, message => Debug.Log(message)));

        // The lambda ignores its argument and reads the field's text, which holds the same
        // finished edit.
        productIdField.onEndEdit.AddListener(t => ProductIdEndEdit(productIdField.text));
    }

    void Start()
    {
        // Defaults to 0 when no gold has been saved yet.
        goldNum = PlayerPrefs.GetInt("Golds", 0);
        goldText.text = "Golds: " + goldNum;
    }

    private void AfterInitialized()
    {
        adsEnabled = ApptuttiSDK.GetInstance().IsAdsEnabled();
        // Asks for purchases that were paid but not yet consumed, so goods from an interrupted
        // purchase are delivered on the next start.
        ApptuttiSDK.GetInstance().QueryInventory(
            userInfo.userId, 
            new IQueryListener(
                purchaseInfos =>
                {
                    foreach (PurchaseInfo purchaseInfo in purchaseInfos)
                    {
                        ApptuttiSDK.GetInstance().ConsumePurchase(
                            purchaseInfo, 
                            new IConsumeListener(
                                () =>
                                {
                                    // Only the product id "100golds" adds gold, 100 of it; other
                                    // products are just logged.
                                    if (purchaseInfo.productId.Equals("100golds"))
                                    {
                                        IncreaseGolds(100, "query");
                                        
                                        Debug.Log("[AfterQuery] Consume success, deliver one gold to player!");
                                    }
                                    else
                                    {
                                        Debug.Log("[AfterQuery] Consume success, deliver " + purchaseInfo.productId + " to player!");
                                    }
                                },
                                message => Debug.Log(message)
                            )
                        );
                    }
                },
                message => Debug.Log(message)
            )
        );
        // Ads are set up here whether or not the inventory query succeeds, since this call sits
        // outside its callbacks.
        HandleAds();
    }

    // Update is called once per frame
    void Update()
    {
        // On Android the back button is reported as Escape; the SDK's own exit is used only when
        // ShouldUseSDKExit returns true.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Escape key was pressed.");
            if (ApptuttiSDK.GetInstance().ShouldUseSDKExit())
            {
                ApptuttiSDK.GetInstance().Exit();
            }
            else
            {
                Debug.Log("Game exit");
            }
        }
    }

    public void BuyOneGold()
    {
        Debug.Log("BuyOneGold");
        // Gold is added only inside the consume success callback, so a paid but unconsumed order
        // grants nothing here and is left for the inventory query in AfterInitialized.
        ApptuttiSDK.GetInstance()
            .Pay(
                "100golds", 
                userInfo.userId, 
                new IPayListener(
                    payResult =>
                    {
                        Debug.Log("onPaid");
                        // Consumption uses the product id and cpOrderId from the pay result, not
                        // the id that was requested.
                        ApptuttiSDK.GetInstance().ConsumePurchase(
                            payResult.productId,
                            payResult.cpOrderId,
                            new IConsumeListener(
                                () => 
                                {
                                    Debug.Log("onConsumed");

                                    IncreaseGolds(100, "paid");

                                    Debug.Log("Consume success, deliver one hundred gold to player!");
                                },
                                message => Debug.Log("Failed to consume => " + message)
                            )
                        );
                    },
                    message => Debug.Log(message)
                )
            );
    }

    public void Buy()
    {
        Debug.Log("Buy");
        // productId comes from the input field and stays null until an edit has finished.
        ApptuttiSDK.GetInstance()
            .Pay(
                productId,
                userInfo.userId,
                new IPayListener(
                    payResult =>
                    {
                        Debug.Log("onPaid");
                        ApptuttiSDK.GetInstance().ConsumePurchase(
                            payResult.productId, 
                            payResult.cpOrderId,  
                            new IConsumeListener(
                                () =>
                                {
                                    Debug.Log("onConsumed");

                                    Debug.Log("Consume success, deliver " + productId + " to player!");
                                },
                                message => Debug.Log("Failed to consume => " + message)
                            )
                        );
                    },
                    message => Debug.Log(message)
                )
            );
    }

    public void InitializeButton()
    {
        Debug.Log("InitializeButton");
        // Unlike Awake, this callback does not call AfterInitialized, so no inventory query or ad
        // setup follows.
        ApptuttiSDK.GetInstance().Init(new IInitListener(userInfo =>
        {
            this.userInfo = userInfo;
            initialized = true;
        }, message => Debug.Log(message)));
    }
    public void ExitButton()
    {
        Debug.Log("ExitButton");
        if (ApptuttiSDK.GetInstance().ShouldUseSDKExit())
        {
            ApptuttiSDK.GetInstance().Exit();
        }
        else
        {
            Debug.Log("Game exit");
        }
    }

    public void HandleAds()
    {
        // adsEnabled is only set in AfterInitialized. When ads are off, the interstitial and video
        // buttons are hidden, while the banner and more-game buttons stay.
        if (adsEnabled)
        {
            ApptuttiSDK.GetInstance().BannerAd();
        }
        else
        {
            Debug.Log("Ads is not enabled");

            interstitialAdButton.gameObject.SetActive(false);
            videoAdButton.gameObject.SetActive(false);
        }
    }

    public void BannerAd()
    {
        ApptuttiSDK.GetInstance().BannerAd();
    }

    public void InterstitialAd()
    {
        ApptuttiSDK.GetInstance().InterstitialAd();
    }

    public void VideoAd()
    {
        // The second callback grants 10 gold with reason "video complete"; the first only logs.
        ApptuttiSDK.GetInstance().RewardedVideoAd(
            new IAdsListener(
                () => Debug.Log("onAdsLoad"),
                () =>
                {
                    IncreaseGolds(10, "video complete");
                }));
    }

    public void ShowMoreGame()
    {
        ApptuttiSDK.GetInstance().MoreGame();
    }

    private void IncreaseGolds(int num, string reason) {
        // Example: goldNum 250 and num 100 give 350, shown as "Golds: 350, Reason: paid" and
        // stored under "Golds".
        goldNum += num;

        goldText.text = "Golds: " + goldNum + ", Reason: " + reason;
        PlayerPrefs.SetInt("Golds", goldNum);
    }

    public void ProductIdEndEdit(string productId)
    {
        Debug.Log("productId update to " + productId);
        this.productId = productId;
    }
}
