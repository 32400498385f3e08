/*
 * Registers a maintenance event from either of two commands: one where the repository generates
 * the identity and one where the caller supplies it. Both first convert the request into Atributos
 * and reject a name already in use. They then meet in the private Handle, which builds the
 * aggregate, optionally sets its default value, and adds it inside a unit of work. The
 * supplied-identity path also rejects an identity that already exists. Every rejection is a single
 * event and writes nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosManutencao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosManutencao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoManutencao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Infrastructure.DependencyInversion;
using Nome = Solribex.Dominio.Modelo.NomeEntidade;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosManutencao
{
  internal sealed class CasoUsoCadastrarEventoManutencao : CommandHandler<CadastrarEventoManutencao>,
                                                           CommandHandler<CadastrarEventoManutencaoComIdentidade>
  {
    private readonly RepositorioEventoManutencao repositorioEventoManutencao;
    private readonly UnitOfWorkFactory unitOfWorkFactory;

    public CasoUsoCadastrarEventoManutencao(RepositorioEventoManutencao repositorioEventoManutencao,
                                            UnitOfWorkFactory unitOfWorkFactory)
    {
      this.repositorioEventoManutencao = repositorioEventoManutencao;
      this.unitOfWorkFactory = unitOfWorkFactory;
    }

    public async Task<IEnumerable<EventMessage>> Handle(CadastrarEventoManutencao request, CancellationToken cancellationToken)
    {
      // Atributos is built first, so an unmatched unit name throws from Enum.Parse before any
      // repository call.
      var atributos = new Atributos(request.Nome, request.UnidadeMedida, request.ValorPadrao);

      var erros = await PreValidacao(atributos, cancellationToken).NoSync();
      // PreValidacao returns null when the request is acceptable. Any non-null result is the
      // rejection, and it is returned unchanged.
      if (erros != null) return erros;

      // A new identity is requested only after the name check passes.
      IdentidadeEventoManutencao identidade = await repositorioEventoManutencao.CriarNovaIdentidade(cancellationToken).NoSync();

      return await Handle(identidade, request, atributos, cancellationToken).NoSync();
    }

    public async Task<IEnumerable<EventMessage>> Handle(CadastrarEventoManutencaoComIdentidade request, CancellationToken cancellationToken)
    {
      var atributos = new Atributos(request.Nome, request.UnidadeMedida, request.ValorPadrao);

      var erros = await PreValidacao(atributos, cancellationToken).NoSync();
      if (erros != null) return erros;

      var identidade = new IdentidadeEventoManutencao(request.Identidade);

      // This check runs after the name check. A command whose name and identity are both taken
      // therefore reports only the duplicate name.
      bool identidadeEncontrada = await repositorioEventoManutencao.Existe(identidade, cancellationToken).NoSync();
      if (identidadeEncontrada)
        return Resultado.Evento(new IdentidadeEventoManutencaoJaExiste(request.Identidade));

      // The request is passed where a CadastrarEventoManutencao is expected, which compiles only
      // if the with-identity command is one. The shared Handle reads only IdentidadeTipo from it.
      return await Handle(identidade, request, atributos, cancellationToken).NoSync();
    }

    /// <summary>
    /// Returns null when the name is free; otherwise it returns the duplicate-name event.
    /// </summary>
    private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
    {
      bool nomeFoiEncontrado = await repositorioEventoManutencao.NomeExiste(atributos.Nome, cancellationToken).NoSync();
      if (nomeFoiEncontrado)
        return Resultado.Evento(new NomeEventoManutencaoJaExiste(atributos.Nome.Valor));

      return null;
    }

    /// <summary>
    /// Shared final step for both public handlers. It is chosen over the public overloads by its
    /// parameter types.
    /// </summary>
    private async Task<IEnumerable<EventMessage>> Handle(IdentidadeEventoManutencao identidade, CadastrarEventoManutencao request, Atributos atributos, CancellationToken cancellationToken)
    {
      var eventoManutencao = new EventoManutencao(identidade,
                                                  new IdentidadeTipoEventoManutencao(request.IdentidadeTipo),
                                                  atributos.Nome,
                                                  atributos.UnidadeMedida);

      // The constructor takes no default value, so the value is applied afterwards only when
      // present. The events returned by AlterarValorPadrao are not inspected.
      if (atributos.ValorPadrao != null)
        eventoManutencao.AlterarValorPadrao(atributos.ValorPadrao);

      // Adicionar, not Salvar, is used because the aggregate is new. Commit runs only if Adicionar
      // completed.
      using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
      {
        await unitOfWork.Begin().NoSync();
        await repositorioEventoManutencao.Adicionar(eventoManutencao, unitOfWork.Context).NoSync();
        unitOfWork.Commit();
      }

      // The event's values come from the built aggregate, so it reports the generated identity on
      // the first path.
      return Resultado.Evento(new EventoManutencaoCadastrado(eventoManutencao.Identidade.Valor, eventoManutencao.TipoEventoManutencao.Valor, eventoManutencao.Nome.Valor));
    }

    /// <summary>
    /// Holds the request fields converted to domain types once, so validation and construction
    /// share the same values.
    /// </summary>
    private readonly struct Atributos
    {
      public readonly Nome Nome;
      public readonly Estrutura.Modelo.UnidadeMedida UnidadeMedida;
      public readonly ValorPadrao ValorPadrao;

      public Atributos(string nome, Aplicacao.Estrutura.Mensagens.UnidadeMedida unidadeMedida, float? valorPadrao)
      {
        Nome = new Nome(nome);
        // Bridges the message enum to the domain enum by member name. Text with no matching member
        // throws.
        UnidadeMedida = (Estrutura.Modelo.UnidadeMedida)Enum.Parse(typeof(Estrutura.Modelo.UnidadeMedida), unidadeMedida.ToString());
        // A missing number becomes a null ValorPadrao, which the shared Handle then skips.
        ValorPadrao = valorPadrao.HasValue ? new ValorPadrao(valorPadrao.Value) : null;
      }
    }
  }
}
