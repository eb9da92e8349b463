Feature: Player movement
  The player walks, turns and stands on the map, one simulation step at a time.

  Scenario: Walking forward on flat ground
    Given I am the player
    And I am on a Flat field
    And there are 20 simulation steps per second
    And my forward movement speed is 2
    And I start at <3, 1, 2> facing North
    When I input Forward
    And 1 second elapses
    Then I will have moved <0, 0, 2>
    And my heading will be North
    And I will be on the ground
