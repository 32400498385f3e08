/*
 * Registers a new occupation event type through two commands. In one command the repository
 * allocates the identity; in the other the caller supplies it. Both build the same Atributos from
 * the request and reject a name already in use via PreValidacao. They then share a private Handle
 * that constructs the aggregate and adds it inside a unit of work. The supplied-identity path also
 * rejects an identity that already exists.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoTipoEventoOcupacao;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao.Dados;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.TiposEventoOcupacao.Eventos;
using Solribex.Capacidade.Aplicacao.Estrutura.Mensagens.ModuloPessoa.Pessoas;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

#pragma warning disable SA1600 // Elementos devem ser documentados
namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.TiposEventoOcupacao
{
  internal sealed class CasoUsoCadastrarTipoEventoOcupacao :
    CommandHandler<CadastrarTipoEventoOcupacao>,
    CommandHandler<CadastrarTipoEventoOcupacaoComIdentidade>
  {
    /// <summary>
    /// Used for name checks, identity allocation, existence checks and the final insert.
    /// </summary>
    private readonly RepositorioTipoEventoOcupacao repositorioTipoEventoOcupacao;
    /// <summary>
    /// Injected and stored, but none of the handlers shown here read it.
    /// </summary>
    private readonly RepositorioPessoa repositorioPessoa;
    private readonly UnitOfWorkFactory unitOfWorkFactory;

    public CasoUsoCadastrarTipoEventoOcupacao(
      RepositorioTipoEventoOcupacao repositorioTipoEventoOcupacao,
      RepositorioPessoa repositorioPessoa,
      UnitOfWorkFactory unitOfWorkFactory)
      : base()
    {
      this.repositorioTipoEventoOcupacao = repositorioTipoEventoOcupacao;
      this.repositorioPessoa = repositorioPessoa;
      this.unitOfWorkFactory = unitOfWorkFactory;
    }

    public async Task<IEnumerable<EventMessage>> Handle(CadastrarTipoEventoOcupacao request, CancellationToken cancellationToken)
    {
      var atributos = new Atributos(request.Nome, request.Classificacao.ToString());

      IEnumerable<EventMessage> erros = await this.PreValidacao(atributos, cancellationToken).NoSync();

      if (erros != null)
        return erros;

      // A new identity is requested only after the name check passes.
      IdentidadeTipoEventoOcupacao identidade = await this.repositorioTipoEventoOcupacao.CriarNovaIdentidade(cancellationToken).NoSync();

      return await this.Handle(identidade, atributos, request, cancellationToken).NoSync();
    }

    /// <summary>
    /// Name uniqueness is checked before identity existence, so a request duplicating both receives
    /// only the duplicate-name event.
    /// </summary>
    public async Task<IEnumerable<EventMessage>> Handle(CadastrarTipoEventoOcupacaoComIdentidade request, CancellationToken cancellationToken)
    {
      var atributos = new Atributos(request.Nome, request.Classificacao.ToString());

      IEnumerable<EventMessage> erros = await this.PreValidacao(atributos, cancellationToken).NoSync();

      if (erros != null)
        return erros;

      var identidade = new IdentidadeTipoEventoOcupacao(request.Identidade);

      bool identidadeEncontrado = await this.repositorioTipoEventoOcupacao.Existe(identidade, cancellationToken).NoSync();

      if (identidadeEncontrado)
        return Resultado.Evento(new IdentidadeTipoEventoOcupacaoJaExiste(request.Identidade));

      // The request is passed to the shared Handle as its base command type, which requires
      // CadastrarTipoEventoOcupacaoComIdentidade to convert to CadastrarTipoEventoOcupacao.
      return await this.Handle(identidade, atributos, request, cancellationToken).NoSync();
    }

    /// <summary>
    /// Returns null when the name is free; both callers treat any non-null result as the final
    /// response and return it unchanged.
    /// </summary>
    private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
    {
      bool nomeFoiEncontrado = await this.repositorioTipoEventoOcupacao.NomeExiste(atributos.Nome, cancellationToken).NoSync();

      if (nomeFoiEncontrado)
        return Resultado.Evento(new NomeTipoEventoOcupacaoJaExiste(atributos.Nome.Valor));

      return null;
    }

    /// <summary>
    /// Builds the aggregate from an identity that has already been validated or allocated, inserts
    /// it within a begun unit of work, and commits only if Adicionar completes.
    /// </summary>
    private async Task<IEnumerable<EventMessage>> Handle(IdentidadeTipoEventoOcupacao identidade, Atributos atributos, CadastrarTipoEventoOcupacao request, CancellationToken cancellationToken)
    {
      var tipoEvento = new TipoEventoOcupacao(identidade, atributos.Nome, atributos.Classificacao);

      using (UnitOfWork unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
      {
        await unitOfWork.Begin().NoSync();

        await this.repositorioTipoEventoOcupacao.Adicionar(tipoEvento, unitOfWork.Context).NoSync();

        unitOfWork.Commit();
      }

      // The event echoes request.Classificacao in its original request type, not the parsed
      // Atributos.Classificacao.
      return Resultado.Evento(new TipoEventoOcupacaoCadastrado(tipoEvento.Identidade.Valor, tipoEvento.Nome.Valor, request.Classificacao));
    }

    /// <summary>
    /// Holds the request's name and classification already converted to domain types, so both
    /// public handlers validate and construct from identical values.
    /// </summary>
    private readonly struct Atributos
    {
      public readonly NomeEntidade Nome;
      public readonly ClassificacaoTipoEventoOcupacao Classificacao;

      public Atributos(string nome, string classificacao)
      {
        this.Nome = new NomeEntidade(nome);
        // The request classification is turned into its name string and parsed case-insensitively
        // into the domain enum, so the two types map by member name. A name with no matching
        // domain member makes Enum.Parse throw ArgumentException, which escapes the handler before
        // any repository call.
        this.Classificacao = (ClassificacaoTipoEventoOcupacao)Enum.Parse(typeof(ClassificacaoTipoEventoOcupacao), classificacao, true);
      }
    }
  }
}
#pragma warning restore SA1600 // Elementos documentados
