/*
 * Casts each message routed here to SpellMessage and passes it to the spell service's
 * CastRemoteSpell.
 */
using UnityEngine;

public class SpellMessageProcessor : MessageProcessor
{
	private SpellService spellService;


	public SpellMessageProcessor(SpellService _spellService) {
		this.spellService  =  _spellService;
	}


	public void ProcessMessage(UnifiedNetworkClientGame clientGame, Message msg) {
		SpellMessage spellMessage  =  msg as SpellMessage;

		spellService.CastRemoteSpell(spellMessage);
	}
}
