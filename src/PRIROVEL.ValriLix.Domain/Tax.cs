/*
 * Tax holds one bill as settable properties with no logic of its own. Per the tests, the two
 * double amounts hold NaN when the source is empty, the decimal amounts hold 0, and BillDate stays
 * default(DateTime).
 */
using System;

namespace PRIROVEL.ValriLix.Domain
{
    public class Tax
    {
        public string IcNo { get; set; }
        public string PropertyId { get; set; }
        public string AccountNo { get; set; }
        public string OldAccountNo { get; set; }
        public string OwnerName { get; set; }
        public string PropertyNo { get; set; }
        public string PropertyAddress1 { get; set; }
        public string PropertyAddress2 { get; set; }
        public string PropertyAddress3 { get; set; }
        public string Postcode { get; set; }
        public string PostcodeDescription { get; set; }
        public string Transaction { get; set; }
        /// <summary>
        /// Total and Amount are doubles while the other amounts are decimals, so any arithmetic
        /// mixing them needs an explicit conversion.
        /// </summary>
        public double Total { get; set; }
        public double Amount { get; set; }
        public string TaksiranTahunan { get; set; }
        public decimal CajLewat { get; set; }
        public decimal RoundupAmount { get; set; }
        public decimal CajLainLain { get; set; }
        /// <summary>
        /// NilaiTahunan and Kadar are strings here, unlike NilaiTahunan in TaxInformation.
        /// </summary>
        public string NilaiTahunan { get; set; }
        public string Kadar { get; set; }
        public decimal BayaranLebih { get; set; }
        public decimal TunggakanSemasa { get; set; }
        public decimal JumlahKeseluruhan { get; set; }
        public decimal Amaun { get; set; }
        public string Tempoh { get; set; }
        public DateTime BillDate { get; set; }
    }
}
