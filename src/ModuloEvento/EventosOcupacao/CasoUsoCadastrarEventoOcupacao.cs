/*
 * Registers a new occupancy event, under either an identity the repository generates or one the
 * caller supplies. Both public handlers build the same Atributos, reject a name already in use,
 * and then share one private handler that constructs the aggregate and adds it inside a unit of
 * work. The caller-supplied path also rejects an identity that already exists.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosOcupacao;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEvento.EventosOcupacao.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEvento.AgregadoEventoOcupacao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEvento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using MensagensEstrutura = Solribex.Capacidade.Aplicacao.Estrutura.Mensagens;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloEvento.EventosOcupacao
{
    internal sealed class CasoUsoCadastrarEventoOcupacao
        : CommandHandler<CadastrarEventoOcupacao>,
          CommandHandler<CadastrarEventoOcupacaoComIdentidade>
    {
        private readonly RepositorioEventoOcupacao _repositorioEventoOcupacao;
        private readonly UnitOfWorkFactory _unitOfWorkFactory;

        public CasoUsoCadastrarEventoOcupacao(RepositorioEventoOcupacao repositorioEventoOcupacao, UnitOfWorkFactory unitOfWorkFactory)
        {
            _repositorioEventoOcupacao = repositorioEventoOcupacao;
            _unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarEventoOcupacao request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome, request.UnidadeMedida);

            // A non-null result means validation failed and is returned as is; null means
            // continue.
            IEnumerable<EventMessage> erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null) return erros;

            // The new identity is requested only after the name check passes.
            IdentidadeEventoOcupacao identidade = await _repositorioEventoOcupacao.CriarNovaIdentidade(cancellationToken).NoSync();
            return await Handle(identidade, request, atributos, cancellationToken).NoSync();
        }
        public async Task<IEnumerable<EventMessage>> Handle(CadastrarEventoOcupacaoComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome, request.UnidadeMedida);

            IEnumerable<EventMessage> erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null) return erros;

            var identidade = new IdentidadeEventoOcupacao(request.Identidade);

            // This check runs after the name check, so a request that conflicts on both is
            // reported as a duplicate name.
            if (await _repositorioEventoOcupacao.Existe(identidade, cancellationToken).NoSync())
                return Resultado.Evento(new IdentidadeEventoOcupacaoJaExiste(request.Identidade));

            // Passing this request to a parameter typed CadastrarEventoOcupacao compiles only
            // because CadastrarEventoOcupacaoComIdentidade is assignable to it. That is how both
            // commands share the construction and save below.
            return await Handle(identidade, request, atributos, cancellationToken).NoSync();
        }

        /// <summary>
        /// Returns null rather than an empty sequence on success, so callers test for null, not for
        /// emptiness.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            if (await _repositorioEventoOcupacao.NomeExiste(atributos.Nome, cancellationToken).NoSync())
                return Resultado.Evento(new NomeEventoOcupacaoJaExiste(atributos.Nome.Valor));

            return null;
        }
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeEventoOcupacao identidade, CadastrarEventoOcupacao request, Atributos atributos, CancellationToken cancellationToken)
        {
            var eventoOcupacao = new EventoOcupacao(identidade, new IdentidadeTipoEventoOcupacao(request.IdentidadeTipo), atributos.Nome, atributos.UnidadeMedida);

            using (UnitOfWork unitOfWork = _unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await _repositorioEventoOcupacao.Adicionar(eventoOcupacao, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // Identity, type and name are read back from the aggregate. The unit of measure,
            // however, is the request's message-enum value, not the parsed domain one.
            return Resultado.Evento(new EventoOcupacaoCadastrado(eventoOcupacao.Identidade.Valor, eventoOcupacao.TipoEventoOcupacao.Valor, eventoOcupacao.Nome.Valor, request.UnidadeMedida));
        }

        /// <summary>
        /// Converts the raw name and the message unit of measure into domain values once, before
        /// any repository call. An unmatched enum member name makes Enum.Parse throw here, so an
        /// invalid unit fails before anything is queried or saved.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;
            public readonly UnidadeMedida UnidadeMedida;

            public Atributos(string nome, MensagensEstrutura.UnidadeMedida unidadeMedida)
            {
                Nome = new NomeEntidade(nome);
                UnidadeMedida = (UnidadeMedida)Enum.Parse(typeof(UnidadeMedida), unidadeMedida.ToString());
            }
        }
    }
}
