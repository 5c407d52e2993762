/*
 * Looks up property tax records from a remote HTTP service, by identity-card number or by account
 * number, and maps the XML reply into the domain Tax or TaxInformation types. Each public method
 * builds its own WebClient and XmlDocument, downloads the reply, escapes ampersands, parses it,
 * and checks /mpsepang/record for "YES" before reading any field; any other value gives null. The
 * only state the calls share is the service address, which is read from configuration on every
 * access. Empty numeric elements fall back to NaN or zero, while an absent element throws when its
 * InnerText is read.
 */
using System;
using System.Linq;
using System.Net;
using System.Xml;
using PRIROVEL.ValriLix.Domain;
using System.Configuration;

namespace BridaVel.valriLix.eCukai.ServicePersistance
{
    /// <summary>
    /// Holds no fields, so instances carry no state between calls; every lookup opens a fresh
    /// client and parses a fresh document.
    /// </summary>
    public class ECukaiServicePersistance
    {
        /// <summary>
        /// Read from appSettings on every access, so a changed config value applies to the next
        /// lookup; if the key is missing the result is null, and the lookup URLs then start with
        /// the query string alone.
        /// </summary>
        public string ServerUrl { get { return ConfigurationManager.AppSettings["cukai_server_url"]; } }

        /// <summary>
        /// Returns null for a null or empty number and for a reply whose record flag is not "YES";
        /// otherwise it fills a Tax from the elements under /mpsepang/cukai.
        /// </summary>
        public Tax GetTaxByICNO(string icNo)
        {
            if (!string.IsNullOrEmpty(icNo))
            {
                // Hyphens are stripped before trimming, so "800101-10-1234" is sent as
                // "800101101234".
                if (icNo.Contains("-"))
                    icNo = icNo.Replace("-", string.Empty);
                // Trimming after the hyphen removal also drops spaces that sat next to a removed
                // hyphen at either end.
                icNo = icNo.Trim();
            }
            else
                return null;

            WebClient client = new WebClient();
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, references to external resources in the reply, such as a DTD or
            // entity, are not fetched while parsing.
            xmlDoc.XmlResolver = null;
            // The number is appended to the query string as is, under the "kp" parameter;
            // DownloadString blocks until the whole body arrives and throws WebException on a
            // network or HTTP error.
            var xmlContent = client.DownloadString(ServerUrl + "?kp=" + icNo);

            // A bare ampersand in text content would make LoadXml throw, so every "&" is rewritten
            // before parsing; for example "A & B" parses to the text "A & B".
            xmlContent = xmlContent.Replace("&", "&amp;");

            // On an empty reply the document stays unloaded, so the record lookup below finds no
            // node and reading its InnerText throws NullReferenceException.
            if (!String.IsNullOrEmpty(xmlContent))
            {
                xmlDoc.LoadXml(xmlContent);
            }

            String sResult = xmlDoc.SelectSingleNode("/mpsepang/record").InnerText;

            // The comparison is exact and case-sensitive, so "yes" or "YES " also lead to the null
            // return.
            if (sResult == "YES")
            {
                Tax oTax = new Tax();
                // IcNo and PropertyId both take the no_kp text, so the two properties always hold
                // the same value here.
                oTax.IcNo = xmlDoc.SelectSingleNode("/mpsepang/cukai/no_kp").InnerText;
                oTax.PropertyId = xmlDoc.SelectSingleNode("/mpsepang/cukai/no_kp").InnerText;
                oTax.AccountNo = xmlDoc.SelectSingleNode("/mpsepang/cukai/no_akaun").InnerText;
                oTax.OldAccountNo = xmlDoc.SelectSingleNode("/mpsepang/cukai/no_akaun_lama").InnerText;
                oTax.OwnerName = xmlDoc.SelectSingleNode("/mpsepang/cukai/nama").InnerText;
                oTax.PropertyNo = xmlDoc.SelectSingleNode("/mpsepang/cukai/lotnumber").InnerText;
                // PropertyAddress3 and PostcodeDescription, set four lines apart, both read
                // bandar_harta and end up equal.
                oTax.PropertyAddress1 = xmlDoc.SelectSingleNode("/mpsepang/cukai/jalan_harta").InnerText;
                oTax.PropertyAddress2 = xmlDoc.SelectSingleNode("/mpsepang/cukai/tempat_harta").InnerText;
                oTax.PropertyAddress3 = xmlDoc.SelectSingleNode("/mpsepang/cukai/bandar_harta").InnerText;
                oTax.Postcode = xmlDoc.SelectSingleNode("/mpsepang/cukai/poskod_harta").InnerText;
                oTax.PostcodeDescription = xmlDoc.SelectSingleNode("/mpsepang/cukai/bandar_harta").InnerText;
                // Transaction and Tempoh both read the tempoh element as raw text.
                oTax.Transaction = xmlDoc.SelectSingleNode("/mpsepang/cukai/tempoh").InnerText;
                // An empty total_bil gives Double.NaN rather than zero; a non-empty value is
                // parsed with the current culture, so "1234.50" gives 1234.5 where the decimal
                // separator is a dot.
                oTax.Total = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/total_bil").InnerText)) ? Convert.ToDouble(xmlDoc.SelectSingleNode("/mpsepang/cukai/total_bil").InnerText) : Double.NaN;
                // Amount is the double taken from cukaisms, with NaN when empty, whereas the
                // decimal fields below fall back to 0.
                oTax.Amount = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/cukaisms").InnerText)) ? Convert.ToDouble(xmlDoc.SelectSingleNode("/mpsepang/cukai/cukaisms").InnerText) : Double.NaN;
                // Kept as the raw cukaisetahun text, with no numeric parse.
                oTax.TaksiranTahunan = xmlDoc.SelectSingleNode("/mpsepang/cukai/cukaisetahun").InnerText;
                // Empty decimal elements fall back to 0; text that is not a number throws
                // FormatException and aborts the whole lookup.
                oTax.CajLewat = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/notis_fee").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/notis_fee").InnerText) : 0.0M;
                oTax.RoundupAmount = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/genap").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/genap").InnerText) : 0.0M;
                oTax.CajLainLain = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/lain_lain").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/lain_lain").InnerText) : 0.0M;
                oTax.NilaiTahunan = xmlDoc.SelectSingleNode("/mpsepang/cukai/nt").InnerText;
                oTax.Kadar = xmlDoc.SelectSingleNode("/mpsepang/cukai/kadar").InnerText;
                oTax.BayaranLebih = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/bayar_lebih").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/bayar_lebih").InnerText) : 0.0M;
                oTax.TunggakanSemasa = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/tunggakan").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/tunggakan").InnerText) : 0.0M;
                // JumlahKeseluruhan and Amaun both parse total_bil, so they always match each
                // other and the double in Total whenever total_bil is not empty.
                oTax.JumlahKeseluruhan = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/total_bil").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/total_bil").InnerText) : 0.0M;
                oTax.Amaun = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/total_bil").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/total_bil").InnerText) : 0.0M;
                oTax.Tempoh = xmlDoc.SelectSingleNode("/mpsepang/cukai/tempoh").InnerText;
                // When tarikh_bil is empty, BillDate is not assigned and keeps whatever value a
                // new Tax starts with.
                if (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/tarikh_bil").InnerText))
                {
                    // The date is read as day/month/year: "15/03/2021" splits into
                    // ["15","03","2021"].
                    string[] spdate = xmlDoc.SelectSingleNode("/mpsepang/cukai/tarikh_bil").InnerText.Split('/');
                    // Continuing the example, year 2021, month 3, day 15 gives 15 March 2021;
                    // fewer than three parts throws IndexOutOfRangeException and an impossible day
                    // or month throws ArgumentOutOfRangeException.
                    oTax.BillDate = new DateTime(Convert.ToInt32(spdate[2]), Convert.ToInt32(spdate[1]), Convert.ToInt32(spdate[0]));
                }
                
                return oTax;
            }
            else
                return null;
        }

        /// <summary>
        /// Same download, parse and mapping as GetTaxByICNO, but queried by account number, and
        /// taxNo is neither checked for null nor trimmed or stripped of hyphens.
        /// </summary>
        public Tax GetTaxByTaxNo(string taxNo)
        {
            WebClient client = new WebClient();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // A null taxNo concatenates as an empty string, so the request is sent with an empty
            // "no_akaun" value instead of returning early.
            var xmlContent = client.DownloadString(ServerUrl + "?no_akaun=" + taxNo);

            // Same ampersand escaping as the identity-card lookup, needed for LoadXml to accept
            // bare ampersands.
            xmlContent = xmlContent.Replace("&", "&amp;");

            if (!String.IsNullOrEmpty(xmlContent))
            {
                xmlDoc.LoadXml(xmlContent);
            }

            // An empty reply or one without /mpsepang/record makes this line throw
            // NullReferenceException.
            String sResult = xmlDoc.SelectSingleNode("/mpsepang/record").InnerText;

            // Only an exact "YES" builds a result; any other flag returns null.
            if (sResult == "YES")
            {
                Tax oTax = new Tax();
                // The field mapping below reads the same /mpsepang/cukai elements as GetTaxByICNO,
                // so both methods give the same Tax shape for the same record.
                oTax.IcNo = xmlDoc.SelectSingleNode("/mpsepang/cukai/no_kp").InnerText;
                oTax.PropertyId = xmlDoc.SelectSingleNode("/mpsepang/cukai/no_kp").InnerText;
                oTax.AccountNo = xmlDoc.SelectSingleNode("/mpsepang/cukai/no_akaun").InnerText;
                oTax.OldAccountNo = xmlDoc.SelectSingleNode("/mpsepang/cukai/no_akaun_lama").InnerText;
                oTax.OwnerName = xmlDoc.SelectSingleNode("/mpsepang/cukai/nama").InnerText;
                oTax.PropertyNo = xmlDoc.SelectSingleNode("/mpsepang/cukai/lotnumber").InnerText;
                oTax.PropertyAddress1 = xmlDoc.SelectSingleNode("/mpsepang/cukai/jalan_harta").InnerText;
                oTax.PropertyAddress2 = xmlDoc.SelectSingleNode("/mpsepang/cukai/tempat_harta").InnerText;
                oTax.PropertyAddress3 = xmlDoc.SelectSingleNode("/mpsepang/cukai/bandar_harta").InnerText;
                oTax.Postcode = xmlDoc.SelectSingleNode("/mpsepang/cukai/poskod_harta").InnerText;
                oTax.PostcodeDescription = xmlDoc.SelectSingleNode("/mpsepang/cukai/bandar_harta").InnerText;
                oTax.Transaction = xmlDoc.SelectSingleNode("/mpsepang/cukai/tempoh").InnerText;
                // Empty total_bil gives NaN here but 0 in JumlahKeseluruhan and Amaun further
                // down.
                oTax.Total = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/total_bil").InnerText)) ? Convert.ToDouble(xmlDoc.SelectSingleNode("/mpsepang/cukai/total_bil").InnerText) : Double.NaN;
                oTax.Amount = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/cukaisms").InnerText)) ? Convert.ToDouble(xmlDoc.SelectSingleNode("/mpsepang/cukai/cukaisms").InnerText) : Double.NaN;
                oTax.TaksiranTahunan = xmlDoc.SelectSingleNode("/mpsepang/cukai/cukaisetahun").InnerText;
                oTax.CajLewat = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/notis_fee").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/notis_fee").InnerText) : 0.0M;
                oTax.RoundupAmount = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/genap").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/genap").InnerText) : 0.0M;
                oTax.CajLainLain = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/lain_lain").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/lain_lain").InnerText) : 0.0M;
                oTax.NilaiTahunan = xmlDoc.SelectSingleNode("/mpsepang/cukai/nt").InnerText;
                oTax.Kadar = xmlDoc.SelectSingleNode("/mpsepang/cukai/kadar").InnerText;
                oTax.BayaranLebih = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/bayar_lebih").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/bayar_lebih").InnerText) : 0.0M;
                oTax.TunggakanSemasa = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/tunggakan").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/tunggakan").InnerText) : 0.0M;
                oTax.JumlahKeseluruhan = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/total_bil").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/total_bil").InnerText) : 0.0M;
                oTax.Amaun = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/total_bil").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/total_bil").InnerText) : 0.0M;
                oTax.Tempoh = xmlDoc.SelectSingleNode("/mpsepang/cukai/tempoh").InnerText;
                // BillDate stays unset when tarikh_bil is empty; otherwise the text must be
                // day/month/year split by '/'.
                if (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/tarikh_bil").InnerText))
                {
                    string[] spdate = xmlDoc.SelectSingleNode("/mpsepang/cukai/tarikh_bil").InnerText.Split('/');
                    // Parts are passed in reverse order: index 2 is the year, 1 the month and 0
                    // the day.
                    oTax.BillDate = new DateTime(Convert.ToInt32(spdate[2]), Convert.ToInt32(spdate[1]), Convert.ToInt32(spdate[0]));
                }
                
                return oTax;
            }
            else
                return null;
        }

        /// <summary>
        /// Builds a fuller TaxInformation for an account, adding the mailing address, state,
        /// tenure, title, payment deadline and capping figures to the billing amounts, all read
        /// from under /mpsepang/cukai.
        /// </summary>
        public TaxInformation GetTaxInformationByTaxNo(String taxno)
        {
            // Trim is called before anything else, so a null taxno throws NullReferenceException
            // here instead of returning null.
            taxno = taxno.Trim();
            WebClient client = new WebClient();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // The trimmed account number goes into the "no_akaun" parameter, the same as
            // GetTaxByTaxNo.
            var xmlContent = client.DownloadString(ServerUrl + "?no_akaun=" + taxno);

            xmlContent = xmlContent.Replace("&", "&amp;");

            if (!String.IsNullOrEmpty(xmlContent))
            {
                xmlDoc.LoadXml(xmlContent);
            }

            // Missing root or record element throws; a flag other than "YES" leads to the null
            // return.
            String sResult = xmlDoc.SelectSingleNode("/mpsepang/record").InnerText;

            if (sResult == "YES")
            {
                TaxInformation oTax = new TaxInformation();
                oTax.NoAkaun = xmlDoc.SelectSingleNode("/mpsepang/cukai/no_akaun").InnerText;
                oTax.NoAkaunLama = xmlDoc.SelectSingleNode("/mpsepang/cukai/no_akaun_lama").InnerText;
                oTax.NoKadPengenalan = xmlDoc.SelectSingleNode("/mpsepang/cukai/no_kp").InnerText;
                // The _pos elements fill the mailing address fields, while the _harta elements
                // further down fill the property address.
                oTax.Alamat1 = xmlDoc.SelectSingleNode("/mpsepang/cukai/jalan_pos").InnerText;
                oTax.Alamat2 = xmlDoc.SelectSingleNode("/mpsepang/cukai/tempat_pos").InnerText;
                oTax.Bandar = xmlDoc.SelectSingleNode("/mpsepang/cukai/bandar_pos").InnerText;
                oTax.Poskod = xmlDoc.SelectSingleNode("/mpsepang/cukai/poskod_pos").InnerText;
                oTax.Negeri = xmlDoc.SelectSingleNode("/mpsepang/cukai/negeri_pos").InnerText;
                oTax.NamaPemilik = xmlDoc.SelectSingleNode("/mpsepang/cukai/nama").InnerText;
                oTax.NoLot = xmlDoc.SelectSingleNode("/mpsepang/cukai/lotnumber").InnerText;
                // Property address lines, postcode and state come from the _harta elements,
                // separate from the mailing address above.
                oTax.AlamatHarta1 = xmlDoc.SelectSingleNode("/mpsepang/cukai/jalan_harta").InnerText;
                oTax.AlamatHarta2 = xmlDoc.SelectSingleNode("/mpsepang/cukai/tempat_harta").InnerText;
                oTax.AlamatHarta3 = xmlDoc.SelectSingleNode("/mpsepang/cukai/bandar_harta").InnerText;
                oTax.AlamatHartaPoskod = xmlDoc.SelectSingleNode("/mpsepang/cukai/poskod_harta").InnerText;
                oTax.AlamatHartaNegeri = xmlDoc.SelectSingleNode("/mpsepang/cukai/negeri_harta").InnerText;
                oTax.Tempoh = xmlDoc.SelectSingleNode("/mpsepang/cukai/tempoh").InnerText;
                // TaksiranTahunan keeps cukaisetahun as text; CukaiSetahun below parses the same
                // element as a decimal.
                oTax.TaksiranTahunan = xmlDoc.SelectSingleNode("/mpsepang/cukai/cukaisetahun").InnerText;
                oTax.JenisPegangan = xmlDoc.SelectSingleNode("/mpsepang/cukai/pemilikan").InnerText;
                // Each decimal field falls back to 0 when its element is empty and throws
                // FormatException on non-numeric text.
                oTax.CajLewat = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/notis_fee").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/notis_fee").InnerText) : 0.0M;
                oTax.RoundupAmount = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/genap").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/genap").InnerText) : 0.0M;
                oTax.CajLainLain = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/lain_lain").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/lain_lain").InnerText) : 0.0M;
                // Unlike the Tax mapping, NilaiTahunan is parsed to a decimal; NilaiTaksiran below
                // reads the same nt element, so the two always match.
                oTax.NilaiTahunan = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/nt").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/nt").InnerText) : 0.0M;
                oTax.Kadar = xmlDoc.SelectSingleNode("/mpsepang/cukai/kadar").InnerText;
                oTax.BayaranLebih = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/bayar_lebih").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/bayar_lebih").InnerText) : 0.0M;
                oTax.NoHakMilik = xmlDoc.SelectSingleNode("/mpsepang/cukai/nohakmilik").InnerText;
                oTax.TunggakanSemasa = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/tunggakan").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/tunggakan").InnerText) : 0.0M;
                oTax.JumlahKeseluruhan = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/total_bil").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/total_bil").InnerText) : 0.0M;
                oTax.Amaun = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/total_bil").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/total_bil").InnerText) : 0.0M;
                // no_auid is copied as text, and this element must exist or the lookup throws.
                oTax.NoAUID = xmlDoc.SelectSingleNode("/mpsepang/cukai/no_auid").InnerText;
                if (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/tarikh_bil").InnerText))
                {
                    // Day/month/year text such as "01/12/2020" becomes 1 December 2020; an empty
                    // tarikh_bil leaves TarikhBil unassigned.
                    string[] spdate = xmlDoc.SelectSingleNode("/mpsepang/cukai/tarikh_bil").InnerText.Split('/');
                    oTax.TarikhBil = new DateTime(Convert.ToInt32(spdate[2]), Convert.ToInt32(spdate[1]), Convert.ToInt32(spdate[0]));
                }
                // The payment deadline is kept as the raw tkh_akhir_byr text, unlike the bill
                // date, which is parsed.
                oTax.TarikhAkhirBayar = xmlDoc.SelectSingleNode("/mpsepang/cukai/tkh_akhir_byr").InnerText;
                // CukaiSemasa is a decimal here with 0 on empty, where the Tax mapping uses a
                // double with NaN.
                oTax.CukaiSemasa = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/cukaisms").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/cukaisms").InnerText) : 0.0M;
                oTax.Mukim = xmlDoc.SelectSingleNode("/mpsepang/cukai/mukim").InnerText;
                oTax.Tajuk = xmlDoc.SelectSingleNode("/mpsepang/cukai/tajuk").InnerText;
                oTax.NilaiTaksiran = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/nt").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/nt").InnerText) : 0.0M;
                oTax.CukaiSetahun = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/cukaisetahun").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/cukaisetahun").InnerText) : 0.0M;
                oTax.CukaiSetahunLama = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/cukaisetahunlama").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/cukaisetahunlama").InnerText) : 0.0M;
                // An empty cukaicapping gives 0, which makes the reduction below equal to the full
                // yearly tax.
                oTax.CukaiCapping = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukai/cukaicapping").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukai/cukaicapping").InnerText) : 0.0M;
                // The reduction is the yearly tax less the capped tax: cukaisetahun 1200 and
                // cukaicapping 1000 give 200; when the capped figure is larger the result is
                // negative.
                oTax.Pengurangan = oTax.CukaiSetahun - oTax.CukaiCapping;
                return oTax;
            }
            else
                return null;
        }

        /// <summary>
        /// Fills the same TaxInformation fields as GetTaxInformationByTaxNo, but queries by
        /// identity-card number and reads every element directly under /mpsepang instead of under
        /// /mpsepang/cukai.
        /// </summary>
        public TaxInformation GetTaxInformationByICNo(String icno)
        {
            // Only surrounding whitespace is removed; hyphens are kept, unlike GetTaxByICNO, and a
            // null icno throws here.
            icno = icno.Trim();
            WebClient client = new WebClient();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // The number goes into the "kp" parameter unchanged apart from the trim.
            var xmlContent = client.DownloadString(ServerUrl + "?kp=" + icno);

            xmlContent = xmlContent.Replace("&", "&amp;");

            if (!String.IsNullOrEmpty(xmlContent))
            {
                xmlDoc.LoadXml(xmlContent);
            }

            // Same "YES" gate as the other lookups; a missing record element throws
            // NullReferenceException.
            String sResult = xmlDoc.SelectSingleNode("/mpsepang/record").InnerText;

            if (sResult == "YES")
            {
                TaxInformation oTax = new TaxInformation();
                // Paths here have no /cukai level, so this method reads replies whose fields sit
                // directly under the root; an element missing at that level throws.
                oTax.NoAkaun = xmlDoc.SelectSingleNode("/mpsepang/no_akaun").InnerText;
                oTax.NoAkaunLama = xmlDoc.SelectSingleNode("/mpsepang/no_akaun_lama").InnerText;
                oTax.NoKadPengenalan = xmlDoc.SelectSingleNode("/mpsepang/no_kp").InnerText;
                oTax.Alamat1 = xmlDoc.SelectSingleNode("/mpsepang/jalan_pos").InnerText;
                oTax.Alamat2 = xmlDoc.SelectSingleNode("/mpsepang/tempat_pos").InnerText;
                oTax.Bandar = xmlDoc.SelectSingleNode("/mpsepang/bandar_pos").InnerText;
                oTax.Poskod = xmlDoc.SelectSingleNode("/mpsepang/poskod_pos").InnerText;
                oTax.Negeri = xmlDoc.SelectSingleNode("/mpsepang/negeri_pos").InnerText;
                oTax.NamaPemilik = xmlDoc.SelectSingleNode("/mpsepang/nama").InnerText;
                oTax.NoLot = xmlDoc.SelectSingleNode("/mpsepang/lotnumber").InnerText;
                oTax.AlamatHarta1 = xmlDoc.SelectSingleNode("/mpsepang/jalan_harta").InnerText;
                oTax.AlamatHarta2 = xmlDoc.SelectSingleNode("/mpsepang/tempat_harta").InnerText;
                oTax.AlamatHarta3 = xmlDoc.SelectSingleNode("/mpsepang/bandar_harta").InnerText;
                oTax.AlamatHartaPoskod = xmlDoc.SelectSingleNode("/mpsepang/poskod_harta").InnerText;
                oTax.AlamatHartaNegeri = xmlDoc.SelectSingleNode("/mpsepang/negeri_harta").InnerText;
                oTax.Tempoh = xmlDoc.SelectSingleNode("/mpsepang/tempoh").InnerText;
                oTax.TaksiranTahunan = xmlDoc.SelectSingleNode("/mpsepang/cukaisetahun").InnerText;
                oTax.JenisPegangan = xmlDoc.SelectSingleNode("/mpsepang/pemilikan").InnerText;
                oTax.CajLewat = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/notis_fee").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/notis_fee").InnerText) : 0.0M;
                oTax.RoundupAmount = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/genap").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/genap").InnerText) : 0.0M;
                oTax.CajLainLain = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/lain_lain").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/lain_lain").InnerText) : 0.0M;
                // NilaiTahunan and NilaiTaksiran both parse nt, with 0 when empty.
                oTax.NilaiTahunan = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/nt").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/nt").InnerText) : 0.0M;
                oTax.Kadar = xmlDoc.SelectSingleNode("/mpsepang/kadar").InnerText;
                oTax.BayaranLebih = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/bayar_lebih").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/bayar_lebih").InnerText) : 0.0M;
                oTax.NoHakMilik = xmlDoc.SelectSingleNode("/mpsepang/nohakmilik").InnerText;
                oTax.TunggakanSemasa = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/tunggakan").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/tunggakan").InnerText) : 0.0M;
                oTax.JumlahKeseluruhan = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/total_bil").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/total_bil").InnerText) : 0.0M;
                oTax.Amaun = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/total_bil").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/total_bil").InnerText) : 0.0M;
                oTax.NoAUID = xmlDoc.SelectSingleNode("/mpsepang/no_auid").InnerText;
                // An empty tarikh_bil skips the parse and leaves TarikhBil unassigned.
                if (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/tarikh_bil").InnerText))
                {
                    // "15/03/2021" splits into day 15, month 3 and year 2021 and is built in
                    // reverse order as 15 March 2021.
                    string[] spdate = xmlDoc.SelectSingleNode("/mpsepang/tarikh_bil").InnerText.Split('/');
                    oTax.TarikhBil = new DateTime(Convert.ToInt32(spdate[2]), Convert.ToInt32(spdate[1]), Convert.ToInt32(spdate[0]));
                }
                oTax.TarikhAkhirBayar = xmlDoc.SelectSingleNode("/mpsepang/tkh_akhir_byr").InnerText;
                oTax.CukaiSemasa = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukaisms").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukaisms").InnerText) : 0.0M;
                oTax.Mukim = xmlDoc.SelectSingleNode("/mpsepang/mukim").InnerText;
                oTax.Tajuk = xmlDoc.SelectSingleNode("/mpsepang/tajuk").InnerText;
                oTax.NilaiTaksiran = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/nt").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/nt").InnerText) : 0.0M;
                // CukaiSetahun must be set before the reduction below, which reads it together
                // with CukaiCapping.
                oTax.CukaiSetahun = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukaisetahun").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukaisetahun").InnerText) : 0.0M;
                oTax.CukaiSetahunLama = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukaisetahunlama").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukaisetahunlama").InnerText) : 0.0M;
                oTax.CukaiCapping = (!string.IsNullOrEmpty(xmlDoc.SelectSingleNode("/mpsepang/cukaicapping").InnerText)) ? Convert.ToDecimal(xmlDoc.SelectSingleNode("/mpsepang/cukaicapping").InnerText) : 0.0M;
                // Computed as in the account-number lookup: a yearly tax of 900 and a capped tax
                // of 750 give 150.
                oTax.Pengurangan = oTax.CukaiSetahun - oTax.CukaiCapping;
                return oTax;
            }
            else
                return null;
        }
    }
}
