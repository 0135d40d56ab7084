/*
 * Holds the program's user-facing strings, registry names, date formats and file dialog filters as
 * public instance fields, plus two methods that check a web address and open it. Callers create an
 * instance and read fields from it; the certificate database code in this program reads cPath this
 * way to find its registry key. OpenUri calls IsValidUri first and only starts the process when
 * the address passes.
 */
using System;
using System.Diagnostics;

namespace WELVOZO.SafeSite.Language
{
    public class SafeSiteLanguage
    {
        /// <summary>
        /// Returns false without starting anything when the address fails validation, so
        /// Process.Start only ever receives an absolute http or https address.
        /// </summary>
        public bool OpenUri(string uri)
        {
            if (!IsValidUri(uri))
                return false;

            Process.Start(uri);
            return true;
        }
        /// <summary>
        /// IsWellFormedUriString rejects strings such as relative paths or ones with unescaped
        /// spaces, and TryCreate then yields the parsed Uri whose scheme is tested; for example, an
        /// absolute ftp address passes both checks but still returns false on the scheme.
        /// </summary>
        public bool IsValidUri(string uri)
        {
            if (!Uri.IsWellFormedUriString(uri, UriKind.Absolute))
                return false;
            Uri tmp;
            if (!Uri.TryCreate(uri, UriKind.Absolute, out tmp))
                return false;
            // Uri.Scheme is lower case, as are both constants, so an address written with an
            // upper-case scheme still matches.
            return tmp.Scheme == Uri.UriSchemeHttp || tmp.Scheme == Uri.UriSchemeHttps;
        }
        public string keyVerifyType = "TrackId";
        public string keyColor = "#05E069";
        /// <summary>
        /// The date format writes month and day without leading zeros and a four-digit year; the
        /// time format uses a 12-hour clock with an AM/PM marker, which is the shape cDefaultTime
        /// has.
        /// </summary>
        public string cExpDateFormat = "M/d/yyyy";
        public string cExpTimeFormat = "h:mm:ss tt";
        public string cDefaultTime = "11:59:59 PM";
        public string cDefaultCertSignUp = "_SignUP";
        public string cDefaultCertAssessment = "_Assessment";
        public string cDefaultImageType = ".bmp";
        /// <summary>
        /// The email sender hard-codes this same registry path instead of reading this field, so
        /// changing it here does not move the email settings.
        /// </summary>
        public string cPath = "SOFTWARE\\WELVOZO\\COVID";
        public string ckeyOwner = "OID";
        public string cKeyAdmin = "AID";
        public string nodeVersion = "Version Number: ";
        public string nodeTrackID = "TrackID: ";
        public string nodeExpiryTime = "Expiry Time:";
        public string nodeExpiryDate = "Expiry Date:";
        public string nodePARepeat = "PA Repeats";
        public string nodeMessageAddNew = "ADD NEW";
        public string nodeSingleSelectionAddNew = "ADD NEW";
        public string nodeMultiSelectionAddNew = "ADD NEW";
        public string nodeQuestionMessage = "Put your message or question here #";
        public string nodeQuestionResponse = "Put users response here #:";
        public string timeSeconds = "Seconds";
        public string timeMinuites = "Minutes";
        public string timeHours = "Hours";
        public string statsPackageSize = "Package Size: ";
        public string msgNewCert = "Are you sure you want to create a New Certificate";
        public string msgTitleConfirmation = "Confirmation";
        public string msgUpgradeCert = "Certificate Upgrade Available\n  Would you like to upgrade?";
        public string msgUpgradeCertTitle = "Upgrade Certificate";
        public string msgLicenseTitle = "License Manager";
        public string msgLicenseInput = "Please paste the certificate code you were supplied.";
        public string msgLicenseCreatorTitle = "Create New License";
        public string msgLicenseCreatorText = "Users License Key";
        /// <summary>
        /// The six-character limit lives only in this prompt text; this class does not check it.
        /// </summary>
        public string msgLicenseCreatorInput = "Enter Owner ID (6 Characters Max)";
        public string msgDebugCertDataTitle = "Certificate Raw Data";
        public string msgDebugCertDataMsg = "Raw JSON Data of this Certificate";
        public string msgRegisterNoOwnerID = "Since you did not enter an OwnerID we have assigned \nyou a Numeric Random Owner ID  of: ";
        public string msgRegisterNoOwnerTitle = "Owner Indentification";
        public string fileOpenTitle = "Open a Safe Site File";
        /// <summary>
        /// Each filter is pairs of description and pattern joined by vertical bars, as Windows
        /// Forms file dialogs expect.
        /// </summary>
        public string fileOpenFilter = "Safe Site Cert (*.ssc)|*.ssc|All Files(*.*)|*.*";
        public string fileSaveFilter = "Safe Site Cert (*.ssc)|*.ssc";
        public string fileOpenImageTitle = "Import Image File";
        public string fileOpenImageFilter = "Image Files(*.jpg; *.jpeg; *.gif; *.bmp)|*.jpg; *.jpeg; *.gif; *.bmp";
        public string fileExportCertFilter = "Bitmap (*.bmp)|*.bmp";
        public string defaultCertName = "Safe Site Certificate";
        public string freeWare = "Unregistered Site";
        public string LiteWare = "SITE";
        public string freeWareEra = "COVID2020-";
        public string freeWareEraP1 = "EWAK-33.3";
        public string freeWareEraP2 = "EWAK";
        public string freeWareEraP0 = "c/YP83QxMjAy0A3NK0pNzywuSS1KTVEIzixJBQA=";
        /// <summary>
        /// The embedded carriage-return and newline pairs give the line breaks when the text is
        /// shown in a Windows text box or message box.
        /// </summary>
        public string licCreatorOwnerID = "\r\nOWNER ID\r\n--------------------------------------------------------------\r\nBelow you will find your Owner Certificate.\r\nDuring the installation Check off I have a Certificate\r\nand paste the code below into the text box.  If you\r\nhave already registered, simply go to the \r\nAbout ->Update Owner Certificate,  then paste the \r\ncode in to the text box.\r\n\r\n";
        public string licCreatorSerialNumber = "Thank you for registering. \r\nBelow you will find you serial number(s). \r\n\r\n";
        public string PushSafeSite = "\r\nPublishing New Survey.\r\n------------------------------------------------------------------\r\nBy continuning you will be updating the online survey\r\ndata for this program.  This will include\r\n        a) Survey version number will be updated.\r\n        b) Local Safe Site Project will be saved.\r\n        c) Survey will be pushed to the cloud.\r\nWould you like to continue?\r\n------------------------------------------------------------------\r\n";
        public string PushNoProjectError = "\r\nPublishing Error.\r\n------------------------------------------------------------------\r\nBefore publishing data to the Safe Site Cloud Service,\r\nyou must first save your project file.\r\n\r\nClick 'File' and 'Save As' to create your project file.\r\n------------------------------------------------------------------\r\n";
    }
}
