/*
 * TaxInformation holds the fuller account, owner and property details as plain properties with no
 * logic. All its amounts are decimals, so per the tests an empty amount holds 0 rather than NaN.
 * Several values that Tax keeps as strings, such as NilaiTahunan, are decimals here.
 */
using System;

namespace PRIROVEL.ValriLix.Domain
{
    public class TaxInformation
    {
        public string NoAkaun { get; set; }
        public string NoAkaunLama { get; set; }
        public string NoKadPengenalan { get; set; }
        public string Alamat1 { get; set; }
        public string Alamat2 { get; set; }
        public string Bandar { get; set; }
        public string Poskod { get; set; }
        public string Negeri { get; set; }
        public string NamaPemilik { get; set; }
        public string NoLot { get; set; }
        public string AlamatHarta1 { get; set; }
        public string AlamatHarta2 { get; set; }
        public string AlamatHarta3 { get; set; }
        public string AlamatHartaPoskod { get; set; }
        public string AlamatHartaNegeri { get; set; }
        public string Tempoh { get; set; }
        public string TaksiranTahunan { get; set; }
        public string JenisPegangan { get; set; }
        public decimal CajLewat { get; set; }
        public decimal RoundupAmount { get; set; }
        public decimal CajLainLain { get; set; }
        /// <summary>
        /// NilaiTahunan is a decimal here but a string in Tax.
        /// </summary>
        public decimal NilaiTahunan { get; set; }
        public string Kadar { get; set; }
        public decimal BayaranLebih { get; set; }
        public string NoHakMilik { get; set; }
        public decimal TunggakanSemasa { get; set; }
        public decimal JumlahKeseluruhan { get; set; }
        public decimal Amaun { get; set; }
        public string NoAUID { get; set; }
        /// <summary>
        /// TarikhBil stays default(DateTime) when the bill date is empty. TarikhAkhirBayar is a
        /// string, so it is never parsed as a date.
        /// </summary>
        public DateTime TarikhBil { get; set; }
        public string TarikhAkhirBayar { get; set; }
        public decimal CukaiSemasa { get; set; }
        public string Mukim { get; set; }
        public string Tajuk { get; set; }
        public decimal NilaiTaksiran { get; set; }
        public decimal CukaiSetahun { get; set; }
        public decimal CukaiSetahunLama { get; set; }
        public decimal CukaiCapping { get; set; }
        /// <summary>
        /// The tests expect Pengurangan to equal CukaiSetahun less CukaiCapping, for example 460.90
        /// - 440.00 = 20.90.
        /// </summary>
        public decimal Pengurangan { get; set; }
    }
}
