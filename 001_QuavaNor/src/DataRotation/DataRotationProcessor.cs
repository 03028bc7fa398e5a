/*
 * Wraps the payment solution's ApplicationSession so stored transactions can be moved to a
 * different encryption key. A caller can list expired key ids, get a rotator for the current or a
 * given key, rotate the key, re-encrypt serialized transactions and destroy a key. Each RotateData
 * overload parses the XML, turns it into an ActionBase, passes it to a rotator and serializes it
 * back, either into a new list, into the same DataSet column or into the ref string. No state is
 * kept here between calls; it all lives in the session and rotator objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;

using SecurePayments.Schema.Messaging.Service;
using SecurePayments.Schema.Messaging.Service.Status;
using SecurePayments.Framework;
using SecurePayments.Framework.Security;

namespace QuavaNor.DataRotation
{
    public static class DataRotationProcessor
    {
        public static List<Guid> GetExpiredEncryptionKeys(PaymentSolution paymentSolution)
        {
            return paymentSolution.ApplicationSession.GetExpiredEncryptionKeyIds();
        }

        public static DataRotator GetDataRotator(PaymentSolution paymentSolution)
        {
            // The cast throws InvalidCastException if the session hands back an IDataRotator that
            // is not a DataRotator.
            return (DataRotator)paymentSolution.ApplicationSession.GetDataRotator(paymentSolution.ApplicationSession.EncryptionKeyId);
        }

        public static DataRotator RotateKey(PaymentSolution paymentSolution)
        {
            return paymentSolution.ApplicationSession.RotateKey();
        }

        public static List<string> RotateData(List<string> serializedTransactions, DataRotator dr)
        {
            // Output keeps input order with one entry per transaction, so an empty input gives an
            // empty list.
            List<string> tempList = new List<string>();
            foreach (string transaction in serializedTransactions)
            {
                XmlDocument doc = new XmlDocument();
                // With XmlResolver cleared, LoadXml does not fetch any external DTD or entity that
                // the stored XML points to.
                doc.XmlResolver = null;
                doc.LoadXml(transaction);
                ActionBase aux = ActionBase.Deserialize(doc);
                // The object returned by RotateData replaces aux, and that returned object is what
                // gets serialized.
                aux = dr.RotateData(aux);
                tempList.Add(aux.Serialize().InnerXml);
            }
            return tempList;
        }

        public static void RotateData(DataSet serializedTransactions, string tableName, string columnName, DataRotator dr)
        {
            // Rows are rewritten in place. A missing table gives a null Tables entry and a
            // NullReferenceException. A row holding malformed XML or DBNull, which ToString turns
            // into an empty string, makes LoadXml throw, and the rows before it stay already
            // rewritten.
            foreach (DataRow dr1 in serializedTransactions.Tables[tableName].Rows)
            {
                XmlDocument doc=new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(dr1[columnName].ToString());
                ActionBase aux = ActionBase.Deserialize(doc);
                dr.RotateData(aux);
                dr1[columnName] = aux.Serialize().InnerXml;
        }
        }

        public static List<string> RotateData(List<string> serializedTransactions, Guid encryptionKey,PaymentSolution paymentSolution)
        {
            List<string> tempList = new List<string>();
            IDataRotator idr = paymentSolution.ApplicationSession.GetDataRotator(encryptionKey);
            foreach (string transaction in serializedTransactions)
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(transaction);
                ActionBase aux = ActionBase.Deserialize(doc);
                idr.RotateData(aux);
                tempList.Add(aux.Serialize().InnerXml);
            }
            return tempList;
        }

        public static void RotateData(DataSet serializedTransactions, string tableName, string columnName, Guid encryptionKey, PaymentSolution paymentSolution)
        {
            IDataRotator idr = paymentSolution.ApplicationSession.GetDataRotator(encryptionKey);
            foreach (DataRow dr1 in serializedTransactions.Tables[tableName].Rows)
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(dr1[columnName].ToString());
                ActionBase aux = ActionBase.Deserialize(doc);
                idr.RotateData(aux);
                dr1[columnName] = aux.Serialize().InnerXml;
            }
        }

        public static void DestroyKey(Guid encryptionKey, PaymentSolution paymentSolution)
        {
            IDataRotator idr = paymentSolution.ApplicationSession.GetDataRotator(encryptionKey);
            // Only the destroy call is made here, and no RotateData overload calls DestroyKey, so
            // destroying the old key is a separate step for the caller.
            idr.DestroyCryptoKey();
        }

        public static void RotateData(ref string transaction, DataRotator dr)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(transaction);
            ActionBase aux = ActionBase.Deserialize(doc);
            aux = dr.RotateData(aux);
            transaction = aux.Serialize().InnerXml;
        }
    }
}
