/*
 * Fetches server-side settings and stores them locally, through a static instance that Reset sets.
 * Reset clears four run-once flags and calls the date check first. That check sets timeChecked
 * before its request starts, and the offers, sales and bullets checks return early unless that
 * flag is set. All four checks return at once without a good connection. Each check posts the
 * device identifier to a system URL, splits the reply on '|' and writes the parsed values, or
 * defaults, into player prefs. checkConfig is a coroutine: it reads a version number, loads the
 * config asset bundle from the server or from a cached copy in persistent storage, keeps the
 * bundle and records the version.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ServerDebug{
	
    public static void Log(string str){
    }
	
}
 
[System.Serializable]
public class Server : MonoBehaviourExt {
 
    [System.NonSerialized]
    public static Server instance;
	
	public int serverGold = 0;			
	public int serverExp = 0;
	
    public static string pathUpdate = Keys.serverUpdateUrl;
    public static string pathSystem = Keys.serverSystemUrl;
	
    /// <summary>
    /// Version of the config bundle last loaded. It is also the version given to the cached file
    /// when the version request fails or the device is offline. With 0, the offline path stops at
    /// once.
    /// </summary>
    public static int currentConfigVersion = 1;
	
    public string serverDate = string.Empty;
    /// <summary>
    /// Each flag lets its check start at most once until Reset clears it. The flag is set before
    /// the coroutine starts, so a failed request is not retried until the next Reset.
    /// </summary>
    private bool timeChecked = false;
    private bool salesChecked = false;
    private bool offersChecked = false;
    private bool bulletsChecked = false;
 
    /// <summary>
    /// The component passed in becomes the shared instance, and every static access after this goes
    /// through it.
    /// </summary>
    public static void Reset(Server instance){
        Server.instance = instance;
        Server.instance.timeChecked = false;
		Server.instance.salesChecked = false;
		Server.instance.offersChecked = false;
		Server.instance.bulletsChecked = false;
		Server.instance.checkTime();
		Server.instance.checkOffers();
		Server.instance.checkSales();
		Server.instance.checkBullets();
		Server.instance.StartCoroutine(Server.instance.checkConfig());
    }
	
	public static int getCurrentGold(){
		return 0;
	}
 
	public static string getCurrentDate(){
		return null;
	}
	
	public static int getCurrentExp(){
		return 0;
	}
	
	public static void setCurrentExp(int value){
		
	}
	
	public static void setCurrentGold(int value){
		
	}
	
	private AssetBundle bundle;
	
	public virtual IEnumerator checkConfig(){
 
		ServerDebug.Log("[ config ] Check internet connection");
		
		// Offline with no loaded version there is no cached file to fall back on, so the coroutine
		// stops.
		if(MEService.Service.instance.internetState != MEService.InternetState.Good && currentConfigVersion == 0) yield break;
        
		ServerDebug.Log("[ config ] Loading started");
		
		string storePath = Application.persistentDataPath;
		// Same file that the cache writer below creates, given as a file URL so WWW can read it.
		string cachedAssetBundlePath = "file://" + storePath + "/config.unity3d";
        bool loadFromCache = false;
		
		ServerDebug.Log("[ config ] Local path: "+cachedAssetBundlePath);
		
		var url = "";
		var ver = 0;
		// The wait loops add deltaTime/timeout each frame, so time reaches 1 after about 5
		// seconds. A request is dropped only if its progress is still 0 by then; one that has
		// started receiving keeps waiting.
		float timeout = 5;
		float time = 0;
 
		if(MEService.Service.instance.internetState == MEService.InternetState.Good){
 
            // The random r parameter makes each request URL different, so a cached reply for
            // version.txt is not returned.
            url = Server.pathUpdate+"/version.txt?r="+Random.Range(0,999999);
	
			ServerDebug.Log("[ config ] Loading file: "+url);
			
			var www = new WWW (url);
			www.threadPriority = ThreadPriority.High;
			while(!www.isDone){ // waiting...
				time+=Time.deltaTime/timeout;
				if(time >= 1 && www.progress == 0) yield break; // is not conected
				yield return null;
			}
			
            url = Server.pathUpdate+"/config.unity3d";
			
			if(www.isDone == true){
				ServerDebug.Log("[ config ] DONE. Content: "+www.text);
				
				// When the version request fails, the cached bundle is read and treated as the
				// version already held.
				if(www.error != null && www.error.Trim() != string.Empty){
					ServerDebug.Log("[ config ] [ error ] "+www.error);
                    ver = currentConfigVersion;
					url = cachedAssetBundlePath;
                    loadFromCache = true;
				}else{
				
					// A reply that is not an integer leaves ver at 0, which ends the coroutine
					// just as a reply of 0 does.
					int.TryParse(www.text.Trim(), out ver);
					
					if(ver == 0) yield break;
				}
				
            }
        }else{
            
            // Offline, the cached file is read as the current version. With a version of 0 or
            // less, the server URL is kept instead.
            ver = currentConfigVersion;
            
			url = Server.pathUpdate+"/config.unity3d";
			if(ver > 0){
				url = cachedAssetBundlePath;
                loadFromCache = true;
			}
        }
		
		ServerDebug.Log("[ config ] Check version: " + ver);
		ServerDebug.Log("[ config ] Loading file: "+url);
		
		time = 0;
		var config = new WWW (url);
		config.threadPriority = ThreadPriority.High;
		while(!config.isDone){ // waiting...
			time+=Time.deltaTime/timeout;
			if(time >= 1 && config.progress == 0) yield break; // error
			yield return null;
		}
		
		ServerDebug.Log("[ config ] Loaded.");
		
		if(config.isDone == true){
			ServerDebug.Log("[ config ] DONE");
			
			// Any load error returns before bundle or currentConfigVersion change, so the previous
			// ones stay.
			if(config.error != null){
				ServerDebug.Log("[ config ] [ error ] "+config.error);
				yield break;
			}
			
			if(ver == 0) yield break;
			
            // A bundle fetched from the server is downloaded a second time, with a random query,
            // so its raw bytes can be written to the cache file. If that request errors or stalls,
            // the cache is left as it was.
            if(!loadFromCache){
                time = 0;
                var configForCache = new WWW (url+"?r="+Random.Range(0,999999));
    			configForCache.threadPriority = ThreadPriority.High;
    			while(!configForCache.isDone){ // waiting...
    				time+=Time.deltaTime/timeout;
    				if(time >= 1 && configForCache.progress == 0){ // error
    					break;
    				}
    				yield return null;
    			}
                
    			if(configForCache.isDone == true && configForCache.error == null){
    				System.IO.FileStream cache = new System.IO.FileStream(storePath + "/config.unity3d", System.IO.FileMode.Create);
    				cache.Write(configForCache.bytes, 0, configForCache.bytes.Length);
    				cache.Close();
    			}
            }
			
			if(config.assetBundle != null) bundle = config.assetBundle;
			
			// The version is recorded after a successful load from either source, so a later
			// offline check in the same run reads the cache as this version.
			currentConfigVersion = ver;
			
			ServerDebug.Log("[ config ] Current version: "+ver);
			
		}
		
	}
	
	/// <summary>
	/// Unload(false) frees the bundle's own data but leaves objects already loaded from it in
	/// place.
	/// </summary>
	public virtual void unloadBundle(){
		if(bundle != null) bundle.Unload(false);
	}
	
	public virtual void checkOffers(){
		if(MEService.Service.instance.internetState != MEService.InternetState.Good) return;
		if(timeChecked != true) return;
		if(offersChecked == true) return;
		offersChecked = true;
		
		StartCoroutine(_checkOffers());
		
	}	
	
	/// <summary>
	/// Expects the reply '1|link'. Any other reply, or a failed request, stores an empty link and
	/// sets Offers.enabled to 0.
	/// </summary>
	public virtual IEnumerator _checkOffers(){
		
		var url = pathSystem+Keys.serverOffersController;
		
		var form = new WWWForm();
		form.AddField("uid", SystemInfo.deviceUniqueIdentifier);
		
		var www = new WWW (url, form);
		
		yield return www;
		
		var offers = 0;
		var offersLink = string.Empty;
		
		if(www.isDone == true && www.error == null){
			// "|"[0] is the character '|', passed to Split as its separator.
			var parts = www.text.Split("|"[0]);
			if(parts != null && parts.Length == 2 && int.Parse(parts[0]) == 1){
				offers = 1;
				offersLink = parts[1];
			}
		}
		
		Keys.tapJoyURL = offersLink;
		PlayerPrefsExt.SetInt("Offers.enabled", offers);
	}
	
	
	
	public virtual void checkBullets(){
		if(MEService.Service.instance.internetState != MEService.InternetState.Good) return;
		if(timeChecked != true) return;
		if(bulletsChecked == true) return;
		bulletsChecked = true;
		
		StartCoroutine(_checkBullets());
		
	}
	
	/// <summary>
	/// Expects '1|cost2|cost3'. Otherwise the costs fall back to 2 and 3, and those defaults are
	/// still written to the prefs.
	/// </summary>
	public virtual IEnumerator _checkBullets(){
		
		var url = pathSystem+Keys.serverBulletsController;
		
		var form = new WWWForm();
		form.AddField("uid", SystemInfo.deviceUniqueIdentifier);
		
		var www = new WWW (url, form);
		
		yield return www;
		
		var bullets2Cost = 2;
		var bullets3Cost = 3;
		
		if(www.isDone == true && www.error == null){
			var parts = www.text.Split("|"[0]);
			if(parts != null && parts.Length == 3 && int.Parse(parts[0]) == 1){
				bullets2Cost = int.Parse(parts[1]);
				bullets3Cost = int.Parse(parts[2]);
			}
		}
		
		PlayerPrefs.SetInt("Cost.bullets.2", bullets2Cost);
		PlayerPrefs.SetInt("Cost.bullets.3", bullets3Cost);
	}
	
	
	public virtual void checkSales(){
		if(MEService.Service.instance.internetState != MEService.InternetState.Good) return;
		if(timeChecked != true) return;
		if(salesChecked == true) return;
		salesChecked = true;
		
		StartCoroutine(_checkSales());
		
	}
	
	/// <summary>
	/// Expects five fields, '1|old|new|icon|value'. On any other reply, all four prefs are reset to
	/// empty strings and 0, which clears a previous sale.
	/// </summary>
	public virtual IEnumerator _checkSales(){
		
		var url = pathSystem+Keys.serverSalesController;
		
		var form = new WWWForm();
		form.AddField("uid", SystemInfo.deviceUniqueIdentifier);
		
		var www = new WWW (url, form);
		
		yield return www;
		
		var saleOld = string.Empty;
		var saleNew = string.Empty;
		var saleIcon = string.Empty;
		var saleValue = 0;
		
		if(www.isDone == true && www.error == null){
			var parts = www.text.Split("|"[0]);
			if(parts != null && parts.Length == 5 && int.Parse(parts[0]) == 1){
				saleOld = parts[1];
				saleNew = parts[2];
				saleIcon = parts[3];
				saleValue = int.Parse(parts[4]);
			}
		}
		
		PlayerPrefsExt.SetString("Sales.productIdentifierOld", saleOld);
		PlayerPrefsExt.SetString("Sales.productIdentifierNew", saleNew);
		PlayerPrefsExt.SetString("Sales.productIdentifierNewIcon", saleIcon);
		PlayerPrefsExt.SetInt("Sales.productIdentifierNewValue", saleValue);
	}
	
	
	public virtual void checkTime(){
        if(MEService.Service.instance.internetState != MEService.InternetState.Good) return;
        if(timeChecked == true) return;
		timeChecked = true;
        StartCoroutine(_checkTime());
    }
 
    private IEnumerator _checkTime(){
        
		// Clearing first means a failed request stores an empty string under System.date rather
		// than an older date.
		serverDate = string.Empty;
		
		var url = pathSystem+Keys.serverDateController;
		
		var form = new WWWForm();
		form.AddField("uid", SystemInfo.deviceUniqueIdentifier);
		
        var www = new WWW (url, form);
        yield return www;
		
        if(www.isDone == true && www.error == null) serverDate = www.text;
		
		PlayerPrefsExt.SetString("System.date", serverDate);
		
    }
 
}
