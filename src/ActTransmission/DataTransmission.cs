/*
 * Sends device-identifying data to a server through Unity's WWW API. SetHash stores a random
 * 16-digit hash in PlayerPrefs once, and every request carries that hash plus an OS code. The
 * static coroutines IPostRequest and IGetRequest build form or query-string requests and then call
 * the shared static SuccessAction or ErrAction. As a component, when auto is set, Start runs
 * DataCreate, which posts hash, OS and version to the install-check URL only if transmission is
 * true, with a handheld activity indicator shown meanwhile. If SetHash has not run first, requests
 * send fixed fallback strings instead of a hash.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace ActTransmission
{
    
    public class DataTransmission : MonoBehaviour
    {

        

        public bool transmission;
        public bool auto;

        private string member_check_url { get { return PublicMethod.StringBuild(ServerExamination.BaseURL, Constans.InstallCheck); } }

        public static bool ishash { get; private set; }
        public static System.Action SuccessAction { get; set; }
        public static System.Action ErrAction { get; set; }
        public static bool IsDone { get; private set; }

        public static bool IsTimeout { get; private set; }

        /// <summary>
        /// 初回通信用hash作成
        /// </summary>
        public static void SetHash()
        {

            // The hash is only written when the key is absent, so the same value is reused across
            // launches.
            if (PlayerPrefs.HasKey("hash") == false)
            {

                string query = null;

                //クッキー作成
                query = SecureRange(11111111, 99999999).ToString();
                // Both parts are 8-digit numbers, so the stored hash is a 16-digit string, for
                // example "12345678" + "87654321".
                query += SecureRange(11111111, 99999999).ToString();

                PlayerPrefs.SetString("hash", query);
            }
        }

        /// <summary>
        /// Returns a value in [min, max), with max excluded: the random uint is reduced modulo (max
        /// - min) and offset by min.
        /// </summary>
        private static int SecureRange(int min, int max)
        {
            var bytes = new byte[4];
            using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            var value = System.BitConverter.ToUInt32(bytes, 0);
            // With min 11111111 and max 99999999 the span is 88888888, so results run from
            // 11111111 to 99999998.
            return min + (int)(value % (uint)(max - min));
        }


        /// <summary>
        /// サーバーへの通信
        /// </summary>
        /// <param name="url">サーバーURL</param>
        /// <param name="ostype">OSタイプ：true(iOS),false(android)</param>
        /// <param name="postdata">サーバーへの送信データ</param>
        /// <returns></returns>
        public static IEnumerator IPostRequest(string url, bool ostype, params PostData[] postdata)
        {
            var adddata = new WWWForm();
            // Uses the fallback string when SetHash has not stored a hash yet.
            adddata.AddField("hash", PlayerPrefs.GetString("hash", "sm000000000000"));

            // A true ostype always sends 1; otherwise the configured Constans.OS value is sent.
            if (ostype)
                adddata.AddField("os", 1);
            else
                adddata.AddField("os", Constans.OS);

            for(int i = 0;i<postdata.Length;i++)
            {
                // Only string and int values become form fields. Values of any other type are
                // skipped without notice.
                var type = postdata[i].Value.GetType();
                if(type== typeof(string))
                {
                    adddata.AddField(postdata[i].Key, postdata[i].Value.ToString());
                }
                else if(type== typeof(int))
                {
                    adddata.AddField(postdata[i].Key, (int)(postdata[i].Value));
                }

            }

            foreach(var key in adddata.headers.Keys)
            {
                Debug.Log("key--->" + key + "/value--->" + adddata.headers[key]);
            }

            var log = PublicMethod.StringBuild("DataTransmission-->IPostRequest：", url);
            Debug.Log(log);

            using (var www = new WWW(url, adddata))
            {
                // Suspends the coroutine until the download finishes. Without it, isDone, error
                // and text would be read while the request is still in flight.
                yield return www;//絶対消さない

                try
                {
                    if (www.isDone)
                    {
                        Debug.Log("www.text-------->" + www.text);
                        // A non-empty error selects ErrAction; otherwise SuccessAction runs. Both
                        // are static, so whichever handler is assigned at completion time runs,
                        // whatever request started it.
                        if (!string.IsNullOrEmpty(www.error))
                        {
                            if (ErrAction != null)
                                ErrAction();

                            var err = PublicMethod.StringBuild("DataTransmission-->IPostRequest Warning!!!\n", www.error);
                            Debug.LogWarning(err);
                        }
                        else
                        {
                            if (SuccessAction != null)
                                SuccessAction();
                        }
                    }

                    

                }
                catch (System.Exception e)
                {
                    // Exceptions thrown here, including those from the callbacks, are logged and
                    // not passed on to the caller.
                    Debug.LogException(e);
                }

            }
        }

        /// <summary>
        /// サーバーへの通信
        /// </summary>
        /// <param name="url">サーバーURL</param>
        /// <param name="ostype">OSタイプ：true(iOS),false(android)</param>
        /// <param name="getdata">サーバーへの送信データ</param>
        /// <returns></returns>
        public static IEnumerator IGetRequest(string url, bool ostype, params GetData[] getdata)
        {
            var adddata = new StringBuilder();
            adddata.Append(url);
            // The query string begins with '?', so url must not already contain a query.
            adddata.Append(string.Format("?hash={0}", PlayerPrefs.GetString("hash", "000000000000")));

            if (ostype)
                adddata.Append(string.Format("&os={0}", 1));
            else
                adddata.Append(string.Format("&os={0}", Constans.OS));

            for(int i = 0;i<getdata.Length;i++)
            {
                // Each item's ToString output is appended exactly as it is, with no separator
                // added here, so it must carry its own '&'.
                adddata.Append(getdata[i].ToString());
            }

            var requesturl = adddata.ToString();
            var log = PublicMethod.StringBuild("DataTransmission-->IGetRequest：", requesturl);
            Debug.Log(log);

            using (var www = new WWW(requesturl))
            {
                yield return www;//絶対消さない

                try
                {
                    if (www.isDone)
                    {
                        if (!string.IsNullOrEmpty(www.error))
                        {
                            if (ErrAction != null)
                                ErrAction();
                            
                            var err = PublicMethod.StringBuild("DataTransmission-->IGetRequest Warning!!!\n", www.error);
                            Debug.LogWarning(err);
                        }
                        else
                        {
                            if (SuccessAction != null)
                                SuccessAction();
                        }
                    }

                    

                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }

            }
        }

        /// <summary>
        /// ステージ失敗時に送信
        /// </summary>
        /// <returns>The to server.</returns>
        public static IEnumerator LogToServer(bool ostype, params PostData[] postdata)
        {
            var url = PublicMethod.StringBuild(ServerExamination.BaseURL, Constans.RegistryURL);
            // Only returns the IPostRequest enumerator. Nothing is sent until the caller runs it
            // as a coroutine.
            return IPostRequest(url, ostype, postdata);

        }


        /// <summary>
        /// 相手の応答をタイムアウト時間まで待つ。
        /// </summary>
        private IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout)
        {
            // Measures elapsed game time from this moment and polls once per frame until the
            // request finishes or timeout seconds pass.
            float requestTime = Time.time;
            // Reset on each call, so the flag reflects only the most recent check.
            IsTimeout = false;

            while (false == www.isDone)
            {
                if (Time.time - requestTime < timeout)
                {
                    yield return null;
                }
                else
                {
                    // Only marks the timeout and leaves the loop. The WWW request itself keeps
                    // running.
                    IsTimeout = true;
                    break;
                }
            }

            // タイムアウト
            yield return null;
        }


        /// <summary>
        /// 応答先からのレスポンス無しの場合
        /// </summary>
        private void RequestWWWFaild()
        {
            IsDone = false;
        }

        /// <summary>
        /// Because Start returns IEnumerator, Unity runs it as a coroutine when the component
        /// starts.
        /// </summary>
        private IEnumerator Start()
        {

            if (auto)
                yield return StartCoroutine("DataCreate");
        }
        #region deleteCode  データ送信
        public static void PlayerDataTransmission()
        {
        }

        public static void PlayerDataTransmissionToForm()
        {
        }

        private void _PlayerDataTransmission()
        {
            // Started by name, so the string must match the method name exactly.
            StartCoroutine("DataCreate");
        }
        private void _PlayerDataTransmissionToForm()
        {
            StartCoroutine("DataCreateToFrom");
        }
        #endregion
        public IEnumerator DataCreate()
        {
            StringBuilder data = new StringBuilder();
            // Values are appended without URL escaping. The whole string is later sent as one form
            // field named "d".
            data.Append("myHash=");
            data.Append(PlayerPrefs.GetString("hash", "000000000000"));

            data.Append("&os=");
            data.Append(Constans.OS);

            data.Append("&version=");
            data.Append(Constans.バージョン);

            
            Debug.Log(data.ToString());

            string newdata = data.ToString();


            // The indicator is stopped below whether or not transmission is enabled, so it never
            // stays up when nothing is sent.
            Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
            Handheld.StartActivityIndicator();


            if(transmission==true)
            {
                Debug.Log(member_check_url);
                // Waits for the post to finish before the indicator is stopped.
                yield return StartCoroutine(Transmission(newdata));
            }

            Handheld.StopActivityIndicator();
            yield return null;
        }


        public IEnumerator DataCreateToFrom()
        {
            // Unlike DataCreate, sends hash and OS as separate UTF-8 fields, and no version.
            WWWForm newform = new WWWForm();

            newform.AddField("myHash", PlayerPrefs.GetString("hash", "000000000000"), Encoding.UTF8);
            newform.AddField("os", Constans.OS, Encoding.UTF8);

            Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
            Handheld.StartActivityIndicator();

            if(transmission==true)
            {
                Debug.Log(member_check_url);
                yield return StartCoroutine(Transmission(newform));
            }

            Handheld.StopActivityIndicator();
            yield return null;
        }

        private IEnumerator Transmission(string arg_cryptdata)
        {
            Debug.Log("DataTransmission::Transmission");
            WWWForm form = new WWWForm();
            // Wraps the prebuilt key=value string in the single field "d".
            form.AddField("d", arg_cryptdata);
            using (var www = new WWW(member_check_url, form))
            {
                yield return www;
                // The outcome is only logged. Neither SuccessAction nor ErrAction is called from
                // this path.
                if (string.IsNullOrEmpty(www.error))
                {
                    Debug.Log("成功 : " + www.text);
                }
                else
                {
                    Debug.LogWarning("エラー : " + www.error);
                }
            }

        }

        private IEnumerator Transmission(WWWForm form)
        {
            Debug.Log("DataTransmission::Transmission");

            // Posts the caller's form unchanged to the same install-check URL used by the string
            // overload.
            using (var www = new WWW(member_check_url, form))
            {
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    Debug.Log("成功 : " + www.text);
                }
                else
                {
                    Debug.LogWarning("エラー : " + www.error);
                }
            }

        }

    }

}
