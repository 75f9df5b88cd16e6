/*
 * Queue action that spawns a robot holding a mini beside a target entity and applies that mini's
 * modification to the target. OnExecute picks a creator by modifier type, builds the robot through
 * CreateMini, and passes robot, target and CallComplete to the new modification. The robot is kept
 * in m_robotLogic so RemoveMini can destroy it later.
 */
using System;
using System.Collections.Generic;
using Assets.GameScripts.Helpers.ExtensionMethods;
using Data.Arena;
using Game.Data;
using Assets.GameScripts.Game.ArenaGame.View.MiniRobot;
using UnityEngine;

namespace Game.Arena {
	public class CArenaActionApplyMini : CArenaAction {
		/// <summary>
		/// Maps each supported modifier type to a creator; any type missing here makes OnExecute
		/// throw.
		/// </summary>
		Dictionary<EMiniModifierType, Func<CMiniModification>> m_modFactories;
		ConcreteEntity m_target;
		EMiniModifierType m_mini;
		CMiniRobot m_robotLogic;
		CTileValidatorMiniPlacement m_placementValidator;

		public CArenaActionApplyMini(EMiniModifierType _mini, ConcreteEntity _target) {
			m_placementValidator = new CTileValidatorMiniPlacement();
			m_modFactories = new  Dictionary<EMiniModifierType, Func<CMiniModification>>() {
				{ EMiniModifierType.ATTACK_INSTANT, CMiniModificationAttackInstant.Create},
				{ EMiniModifierType.HEAL_INSTANT  , CMiniModificationHealInstant.Create },
				{ EMiniModifierType.SHIELD_BOOST  , CMiniModificationShield.Create },
				{ EMiniModifierType.ATTACK_BOOST  , CMiniModificationAttackBoost.Create },
				{ EMiniModifierType.MOVE_BOOST    , CMiniModificationMoveBoost.Create },
				{ EMiniModifierType.ATTACK_REDUCE , CMiniModificationAttackReduce.Create },
			};		

			m_mini = _mini;
			m_target = _target;
		}

		protected override void OnExecute() {
			var modFactory = m_modFactories.GetValueOrNull(m_mini);
			if(modFactory == null) {
				StringExtensions.ThrowException("No modification creator found for {0}".ReplaceTag(m_mini));
			}


			m_robotLogic = CreateMini();
			// The queue moves on only once the modification invokes the CallComplete passed to it.
			modFactory().Apply(m_robotLogic, STargetDesc.FromEntity(m_target), CallComplete, default);
		}


		CMiniRobot CreateMini() {
			
			CFactionAssetDatabase assetDatabase = CZaltetixPlayerDataManager.Instance.PlayerFaction.GetAssetDataBase();

			var layer     = GameObject.FindGameObjectWithTag("MinisLayer").transform;			
			var miniPre   = assetDatabase.m_minis.GetValue(m_mini).InstantiatePrefab();
			

			// find a nice free spot
			var spots       = CSimpleSessionAccessProvider.GridController(this).GetRange(m_target.GridPos, 1, 1, m_placementValidator, ERangeType.Circular);
			SGridCoord slot;
			bool relocateX  = false;

			// With no neighbouring tile passing the placement validator, the robot goes on the
			// target's own tile and is flagged to be shifted afterwards.
			if(spots.Ranges.Count == 0) {
				slot       = m_target.GridPos;
				relocateX  = true;   
			} else {
				slot = spots.Ranges[0];
			}


			var inst = assetDatabase.m_robot.InstantiatePrefab<CMiniRobot>(layer, slot.ToWorldPos(ETileGridSnapPoint.MiddleCenter));
			inst.InsertMini(miniPre);

			if(relocateX) {
				// Translate defaults to self space, so this moves 3 units along the robot's local
				// x axis, before LookAt changes its rotation.
				inst.transform.Translate(3f,0,0);
			}
			inst.transform.LookAt(m_target.transform.position);

			// Units also turn toward the robot's tile; other entity kinds keep their facing.
			if(m_target is ConcreteEntityUnit) {
				(m_target as ConcreteEntityUnit).LookAt(slot);
			}

			return inst;
		}


		/// <summary>
		/// Destroys the spawned robot if one exists; Unity's object truthiness check also skips a
		/// robot already destroyed.
		/// </summary>
		internal void RemoveMini() {
			if (m_robotLogic) {
				m_robotLogic.gameObject.Destroy();
			}
		}
	}
}
