/*
 * Forwards calls keyed by an assigner id to every TextAssignerDRALAVIA on the same GameObject
 * whose m_AssignerId matches. One object can therefore carry several texts and address each group
 * separately. Each setter fetches the matching list and passes the call to each entry; when
 * nothing matches, the call does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Game;

namespace UnityEngine.UI
{
    public class TextAssignerFetcherDRALAVIA : UIBehaviour
    {
        public List<TextAssignerDRALAVIA> GetAssigner(int _assignerId)
        {
            List<TextAssignerDRALAVIA> result = new List<TextAssignerDRALAVIA>();
            
            // Only components on this GameObject are searched, not its children; several may share
            // one id and all are returned.
            TextAssignerDRALAVIA[] assigners = gameObject.GetComponents<TextAssignerDRALAVIA>();

            // no assigners found on this object
            if(assigners.Length == 0)
                return result;

            // check al assigner with the same assigner id
            foreach(TextAssignerDRALAVIA assigner in assigners)
                if(assigner.m_AssignerId == _assignerId)
                    result.Add(assigner);
        
            return result;
        }

        public void SetLocaId(int _assignerId, int _locaId)
        {
            List<TextAssignerDRALAVIA> assigners = GetAssigner(_assignerId);

            // Goes through the property, so an assigner already on this id is left untouched.
            foreach(TextAssignerDRALAVIA assigner in assigners)
                assigner.LocaId = _locaId;
        }

		public void SetText(int _assignerId, String _text)
		{
			List<TextAssignerDRALAVIA> assigners = GetAssigner(_assignerId);

			foreach(TextAssignerDRALAVIA assigner in assigners)
				assigner.Text = _text;
		}

		public void SetLinkedObjectActive(int _assignerId, Boolean _bActive)
		{
			List<TextAssignerDRALAVIA> assigners = GetAssigner(_assignerId);

			foreach(TextAssignerDRALAVIA assigner in assigners)
				assigner.SetLinkedObjectActive(_bActive);
		}

        public void SetReplaceDictionary(int _assignerId, Dictionary<string, string> _replacer)
        {
            List<TextAssignerDRALAVIA> assigners = GetAssigner(_assignerId);

            foreach(TextAssignerDRALAVIA assigner in assigners)
                assigner.SetReplaceDictionary(_replacer);
        }
    }
}
