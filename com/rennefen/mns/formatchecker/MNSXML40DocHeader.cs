namespace com.rennefen.mns.formatchecker
{
	using global::java.lang;
	using global::org.xml.sax;
	using Exception = global::System.Exception;

	/// <summary>The header of a report document: its form, period and payer.</summary>
	public class MNSXML40DocHeader
	{
		/// <summary>Reads КНД, the period code and year and НомКорр of the Документ element.</summary>
		public virtual void setDocParams(Attributes attrs)
		{
			this.knd = attrs.getValue("КНД");
			this.periodCode = attrs.getValue("Период") ?? attrs.getValue("ПериодОтч");
			this.periodYear = attrs.getValue("ОтчетГод") ?? attrs.getValue("ГодПериодОтч");
			string text = attrs.getValue("НомКорр");
			if (text != null)
			{
				try
				{
					this.corrNum = Integer.parseInt(text);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// The period's index among the periods of its length in the year: 01–12 months, 21–24
		/// quarters, 31 half year, 33 nine months; any other code is the year.
		/// </summary>
		public virtual int getPeriodNum()
		{
			int code = this.getPeriodCodeNum();
			return code >= 1 && code <= 12 ? code : code >= 21 && code <= 24 ? code - 20 : 1;
		}

		/// <summary>The period's length in months.</summary>
		public virtual int getPeriodType()
		{
			int code = this.getPeriodCodeNum();
			return code >= 1 && code <= 12 ? 1 : code >= 21 && code <= 24 ? 3 : code == 31 ? 6 : code == 33 ? 9 : 12;
		}

		private int getPeriodCodeNum()
		{
			try
			{
				return Integer.parseInt(this.periodCode);
			}
			catch (Exception)
			{
				return 34;
			}
		}

		public virtual void setCorrNum(int corrNum)
		{
			this.corrNum = corrNum;
		}

		public virtual void setPayerINN(string payerINN)
		{
			this.payerINN = payerINN;
		}

		public virtual void setPayerKPP(string payerKPP)
		{
			this.payerKPP = payerKPP;
		}

		protected internal string knd;

		protected internal string periodCode;

		public string periodYear;

		protected internal int corrNum;

		protected internal string payerINN;

		protected internal string payerKPP;
	}
}
