/*
 * Carries the check-capture fields for the CHECK operation as plain properties: the transaction
 * id, the echo text and the front and back check images. Each property is tagged with Payment
 * attributes that give a message section and a ppeck-prefixed element path. DocType, FormatType
 * and ImgCompressionType each carry two attributes, one for the Front path and one for the Back
 * path, so one value serves both image views. The image bytes are kept separately for each side.
 * Setters store what they are given without checks.
 */
using System;
using System.Net.Sockets;
using QuavaNor.Common;
using SecurePayments.SecurePaymentsAPI.Client;
using SecurePayments.Schema.Messaging.Security;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking;
using SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom;

namespace QuavaNor.TransactionProcessing.ECKProcessing
{
	/// <summary>
	/// Contains only properties which pertain to ECK Capture from AcctVal
	/// </summary>
	public class ECKCheckFromAcctVal
	{
		
		private String _socketTxnId = "";
		/// <summary>
		/// Property: Transaction ID
		/// </summary>
		[Payment("ECK", "CHECK|", "TxnData", "/ppeck:SocketTxnId")]
		public string SocketTxnId
		{
			get
			{
				return _socketTxnId;
			}

			set
			{
				_socketTxnId = value;
			}
		}

		/// <summary>
		/// Declared apart from its FormatType property further down. With no initializer it starts
		/// at the ImgFormatType enum's default value.
		/// </summary>
		private SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.ImgFormatType _formatType;

		/// <summary>
		/// Null until set. The setter stores the caller's array reference as given.
		/// </summary>
		private byte[]  _frontImgData;
		/// <summary>
		/// Property: ImgData
		/// </summary>
		[Payment("ECK", "CHECK|", "TenderData", "/ppeck:ECheck/ppeck:ImgViews/ppeck:Front/ppeck:ImgData")]
		public byte [] FrontImgData
		{
			get { return _frontImgData; }
			set { _frontImgData = value; }
		}

		/// <summary>
		/// Starts as DocType.Personal, so an object that is never assigned reports a personal
		/// document for both the front and back views.
		/// </summary>
		SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.DocType _docType = DocType.Personal;
		/// <summary>
		/// Property: DocType
		/// </summary>
		[Payment("ECK", "CHECK|", "TenderData", "/ppeck:ECheck/ppeck:ImgViews/ppeck:Back/ppeck:DocType")]
		[Payment("ECK", "CHECK|", "TenderData", "/ppeck:ECheck/ppeck:ImgViews/ppeck:Front/ppeck:DocType")]
		public DocType DocType
		{
			get { return _docType; }
			set { _docType = value; }
		}

		/// <summary>
		/// Property: FormatType
		/// </summary>
		[Payment("ECK", "CHECK|", "TenderData", "/ppeck:ECheck/ppeck:ImgViews/ppeck:Front/ppeck:FormatType")]
		[Payment("ECK", "CHECK|", "TenderData", "/ppeck:ECheck/ppeck:ImgViews/ppeck:Back/ppeck:FormatType")]
		public ImgFormatType FormatType
		{
			get { return _formatType; }
			set { _formatType = value; }
		}

		/// <summary>
		/// Has no initializer, so it starts at the ImgCompressionType enum's default value and
		/// applies to both sides until set.
		/// </summary>
		private SecurePayments.Schema.Messaging.Service.ElectronicChecking.ECKDom.ImgCompressionType _imgCompressionType;
		/// <summary>
		/// Property: ImgCompressionType
		/// </summary>
		[Payment("ECK", "CHECK|", "TenderData", "/ppeck:ECheck/ppeck:ImgViews/ppeck:Front/ppeck:CompressionType")]
		[Payment("ECK", "CHECK|", "TenderData", "/ppeck:ECheck/ppeck:ImgViews/ppeck:Back/ppeck:CompressionType")]
		public ImgCompressionType ImgCompressionType
		{
			get { return _imgCompressionType; }
			set { _imgCompressionType = value ; }
		}

		private  byte[] _backImgData ;
		/// <summary>
		/// Property: ImgData
		/// </summary>
		[Payment("ECK", "CHECK|", "TenderData", "/ppeck:ECheck/ppeck:ImgViews/ppeck:Back/ppeck:ImgData")]
		public byte [] BackImgData
		{
			get { return _backImgData; }
			set { _backImgData = value; }
		}

		/// <summary>
		/// Starts as an empty string rather than null, unlike the two image arrays.
		/// </summary>
		private String _echoBack = "";
		/// <summary>
		/// Property: Send anything to the socket api and it will be echoed
		/// </summary>
		[Payment("ECK", "CHECK|", "TxnData", "/ppeck:EchoBack")]
		public string EchoBack
		{
			get { return _echoBack; }
			set { _echoBack = value ; }
		}
	}
}
