Feature: Matchmaking
  Choosing to battle joins a waiting player's room, or opens one and waits.

  Scenario: The first player waits for an opponent
    Given I choose to battle
    When I am the first player connected
    Then I should see a message telling me to wait for another player

  Scenario: A second player joins the waiting room
    Given I choose to battle
    When another player is waiting for an opponent
    Then I should connect to his room
    And the match will start
