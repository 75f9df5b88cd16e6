using Dralavia.VSL;
using Game;
using Game.VSL;
using UnityEngine;
using Xunit;

public class VslGraphTests
{
	// Start → function AddAndDouble(3, 4) → Int To Bool → set variable Done → Timer (limit 2 s):
	// every second Elapsed * 10, at the limit a weighted colour → set variable Colour
	const string GRAPH = @"<vsl version=""1""><nodes>
	<node factoryType=""Start"" id=""1"" name=""Start""><output factoryType=""Exec Contact"" name=""Exec""/></node>
	<node factoryType=""Function"" id=""2"" name=""Fn"" functionName=""AddAndDouble"">
		<input factoryType=""Exec Contact"" name=""Exec""/><input factoryType=""Int Contact"" name=""A"" defaultValue=""3""/><input factoryType=""Int Contact"" name=""B"" defaultValue=""4""/>
		<output factoryType=""Exec Contact"" name=""Exec""/><output factoryType=""Int Contact"" name=""Result""/></node>
	<node factoryType=""Int To Bool"" id=""3"" name=""ToBool"">
		<input factoryType=""Exec Contact"" name=""Exec""/><input factoryType=""Int Contact"" name=""Int"" defaultValue=""0""/>
		<output factoryType=""Exec Contact"" name=""Exec""/><output factoryType=""Bool Contact"" name=""Bool""/></node>
	<node factoryType=""Get-Set Bool"" id=""4"" name=""SetDone"" variableName=""Done"" updateOnStartup=""False"">
		<input factoryType=""Exec Contact"" name=""Get""/><input factoryType=""Exec Contact"" name=""Set""/><input factoryType=""Bool Contact"" name=""Value"" defaultValue=""False""/>
		<output factoryType=""Exec Contact"" name=""Exec""/><output factoryType=""Bool Contact"" name=""Value""/></node>
	<node factoryType=""Bool Variable"" id=""5"" name=""Done"" variableName=""Done"" serializeToSaveGame=""True"" initialValue=""False""/>
	<node factoryType=""Timer"" id=""6"" name=""Timer"">
		<input factoryType=""Exec Contact"" name=""Start""/><input factoryType=""Exec Contact"" name=""Stop""/><input factoryType=""Exec Contact"" name=""Reset""/>
		<input factoryType=""Int Contact"" name=""TimeLimit"" defaultValue=""2""/>
		<output factoryType=""Int Contact"" name=""Elapsed Time""/><output factoryType=""Bool Contact"" name=""IsRunning""/>
		<output factoryType=""Exec Contact"" name=""Start""/><output factoryType=""Exec Contact"" name=""Stop""/><output factoryType=""Exec Contact"" name=""Reset""/>
		<output factoryType=""Exec Contact"" name=""OnTimer""/><output factoryType=""Exec Contact"" name=""OnTimeLimit""/></node>
	<node factoryType=""Math Int"" id=""7"" name=""Times10"" mathType=""2"">
		<input factoryType=""Exec Contact"" name=""Exec""/><input factoryType=""Int Contact"" name=""Input1"" defaultValue=""0""/><input factoryType=""Int Contact"" name=""Input2"" defaultValue=""10""/>
		<output factoryType=""Exec Contact"" name=""Exec""/><output factoryType=""Int Contact"" name=""Result""/></node>
	<node factoryType=""Weighted String Set"" id=""8"" name=""Colour"">
		<input factoryType=""Exec Contact"" name=""Exec""/><input factoryType=""String Contact"" name=""Values"" correspondingNodeField=""m_InputValues"" defaultValue=""red:1,blue:3""/>
		<output factoryType=""Exec Contact"" name=""Exec""/><output factoryType=""String Contact"" name=""RandomValue"" correspondingNodeField=""m_OutputValue""/></node>
	<node factoryType=""Get-Set String"" id=""9"" name=""SetColour"" variableName=""Colour"" updateOnStartup=""False"">
		<input factoryType=""Exec Contact"" name=""Get""/><input factoryType=""Exec Contact"" name=""Set""/><input factoryType=""String Contact"" name=""Value"" defaultValue=""""/>
		<output factoryType=""Exec Contact"" name=""Exec""/><output factoryType=""String Contact"" name=""Value""/></node>
	<node factoryType=""String Variable"" id=""10"" name=""Colour"" variableName=""Colour"" serializeToSaveGame=""True"" initialValue=""none""/>
	</nodes><links>
	<link factoryType=""NodeLink"" fromNodeID=""1"" outputName=""Exec"" toNodeID=""2"" inputName=""Exec""/>
	<link factoryType=""NodeLink"" fromNodeID=""2"" outputName=""Exec"" toNodeID=""3"" inputName=""Exec""/>
	<link factoryType=""NodeLink"" fromNodeID=""2"" outputName=""Result"" toNodeID=""3"" inputName=""Int""/>
	<link factoryType=""NodeLink"" fromNodeID=""3"" outputName=""Exec"" toNodeID=""4"" inputName=""Set""/>
	<link factoryType=""NodeLink"" fromNodeID=""3"" outputName=""Bool"" toNodeID=""4"" inputName=""Value""/>
	<link factoryType=""NodeLink"" fromNodeID=""4"" outputName=""Exec"" toNodeID=""6"" inputName=""Start""/>
	<link factoryType=""NodeLink"" fromNodeID=""6"" outputName=""OnTimer"" toNodeID=""7"" inputName=""Exec""/>
	<link factoryType=""NodeLink"" fromNodeID=""6"" outputName=""Elapsed Time"" toNodeID=""7"" inputName=""Input1""/>
	<link factoryType=""NodeLink"" fromNodeID=""6"" outputName=""OnTimeLimit"" toNodeID=""8"" inputName=""Exec""/>
	<link factoryType=""NodeLink"" fromNodeID=""8"" outputName=""Exec"" toNodeID=""9"" inputName=""Set""/>
	<link factoryType=""NodeLink"" fromNodeID=""8"" outputName=""RandomValue"" toNodeID=""9"" inputName=""Value""/>
	</links></vsl>";

	static CCylanoNodeContainer Parse(string _xml)
	{
		CCylanoNodeContainer container = new CCylanoNodeContainer();
		container.ParseXML(new TextAsset(_xml));
		return container;
	}

	static void Run(CVSLNodeContainer _container, int _frames)
	{
		for (int i = 0; i < _frames; i++)
		{
			_container.Update();
			EnginePlayer.Step();
		}
	}

	static string Text(CVSLNodeContainer _container, int _nodeId, string _raw)
	{
		return CNodeStringFormatter.GetFormattedText(_raw, (CVSLNode)_container.GetNode(_nodeId));
	}

	[Fact]
	public void GraphRunsItsFunctionVariablesTimerAndWeightedSetAndRestoresItsSavegameValues()
	{
		TestGame.Boot(30);
		CCylanoNodeContainer graph = Parse(GRAPH);
		graph.OnVSLStarted(true);
		Run(graph, 30);
		Assert.Equal("14 True none 0", Text(graph, 2, "{Result} {var.Done} {var.Colour} ") + Text(graph, 7, "{Result}"));
		Assert.True(graph.GetNode<CTimerNode>().IsRunning);

		Run(graph, 120);
		Assert.Equal("20", Text(graph, 7, "{Result}"));
		Assert.False(graph.GetNode<CTimerNode>().IsRunning);
		string colour = Text(graph, 2, "{var.Colour}");
		Assert.Contains(colour, new[] { "red", "blue" });

		CSerializedQuest saved = new CSerializedQuest();
		graph.SerializeToSaveGame(saved);
		Assert.False(graph.Dirty);
		CCylanoNodeContainer loaded = Parse(GRAPH);
		loaded.DeSerializeFromSaveGame(new CSerializedQuest(SimpleJSON.JSONNode.Parse(saved.ToJSON().ToString())));
		Assert.Equal("True " + colour, Text(loaded, 2, "{var.Done} {var.Colour}"));
		Assert.Equal("True", Text(((CFunctionNode)loaded.GetNode(2)).Container, 4, "{var.Called}"));
	}
}
