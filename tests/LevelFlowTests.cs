using System.Collections;
using UnityEngine;
using Xunit;

public class LevelFlowTests
{
	// Job 21: camera_movement sorts a level's triggers by their names, case ignored.
	[Fact]
	public void TriggersSortByNameIgnoringCase()
	{
		var names = new[] { "trigger_b", "Trigger_C", "TRIGGER_a" };
		var list = new ArrayList();
		foreach (var n in names)
			list.Add(new GameObject(n).transform);
		list.Sort(new TriggerComparerName());
		Assert.Equal(new[] { "TRIGGER_a", "trigger_b", "Trigger_C" },
			new[] { ((Transform)list[0]).gameObject.name, ((Transform)list[1]).gameObject.name, ((Transform)list[2]).gameObject.name });
	}
}
