/*
 * Holds one app-wide string constant that names a web page for the app.
 */
namespace App.Src
{ 
    public class Constances{
        public const string TaptapUrl = "https://www.taptap.com/app/YOUR_APP_ID";
    }


}
