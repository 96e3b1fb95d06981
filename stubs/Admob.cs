// Stand-in for the ad service: a banner that only knows whether it is shown. Nothing goes out.
using UnityEngine;

public class AdmobManager : MonoBehaviour
{
    private static AdmobManager instance = null;

    public static AdmobManager Instance
    {
        get { return instance; }
    }

    public BannerView BannerView { get; private set; }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Makes a banner and shows it.
    /// </summary>
    public void LoadBanner()
    {
        this.BannerView = new BannerView();
        this.BannerView.Show();
    }
}

public class BannerView
{
    public bool Shown { get; private set; }

    public void Show()
    {
        this.Shown = true;
    }
}
