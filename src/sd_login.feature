Feature: Login
  The game logs the player in; the development build uses the mock login.

  Scenario: Logging in on a development build
    Given that I am running a development build
    And that the game tries to log me in
    When I successfully log in
    Then I should be logged in
    And I should be taken to the main menu

  Scenario: The server does not answer
    Given that I am running a development build
    And I get no response from the server
    When the game tries to log me in
    Then I should get a message telling me I can't connect
